using System;
using System.Collections.Generic;
using AutoMapper;

namespace jalteza.Common.Mapping
{
    /// <summary>
    /// The AutoMapper profile of one module. The modules' mapping actions are stored first and run
    /// once, when the mapping engine is built from the profile.
    /// </summary>
    public class ModuleProfile : Profile
    {
        private readonly List<Action<ModuleProfile>> _profileActions = new List<Action<ModuleProfile>>();

        private bool _actionsApplied;

        public ModuleProfile(Modules module)
            : base(module.ToString())
        {
            Module = module;
        }

        /// <summary>
        /// The module the profile belongs to.
        /// </summary>
        public Modules Module { get; }

        /// <summary>
        /// Stores an action that adds mappings to this profile.
        /// </summary>
        public void AddProfileAction(Action<ModuleProfile> action)
        {
            _profileActions.Add(action);
        }

        /// <summary>
        /// Runs the stored actions; later calls do nothing.
        /// </summary>
        public void ApplyActions()
        {
            lock (_profileActions)
            {
                if (_actionsApplied)
                {
                    return;
                }

                _actionsApplied = true;
                _profileActions.ForEach(action => action(this));
            }
        }
    }
}
