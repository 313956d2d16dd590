/*
 * Reads and writes stored settings, where each row is keyed by client, module and setting id and
 * accessed through the context's DataContext. Client settings use the context's ClientId, and
 * global settings use client 0. Writing inserts a row when none exists, describing it by the
 * setting's DescriptionAttribute and logging a hint. Otherwise it updates the existing row, but
 * only when the value has changed.
 */
using jalteza.Common.DataAccess.Entities;
using System.ComponentModel;
using System.Linq;

namespace jalteza.Common.Configuration
{
    public class SettingsManager
    {
        private readonly IClientContext _clientContext;

        public SettingsManager(IClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        public string GetClientSetting(SettingId settingId, Modules module)
        {
            return GetSetting(_clientContext.ClientId, settingId, module);
        }

        public string GetGlobalSetting(SettingId settingId, Modules module)
        {
            return GetSetting(0, settingId, module);
        }

        private string GetSetting(short clientId, SettingId settingId, Modules module)
        {
            LBSysEinstellungen s = GetSettingEntity(clientId, settingId, module);

            // Null is returned both for a missing row and for a row whose stored value is null,
            // and callers cannot tell these cases apart.
            if (s == null)
            {
                return null;
            }

            return s.Value;
        }

        private LBSysEinstellungen GetSettingEntity(short clientId, SettingId settingId, Modules module)
        {
            // The checked casts throw OverflowException for an enum value outside the short range
            // instead of silently wrapping.
            return _clientContext.DataContext.GetResult<LBSysEinstellungen>(new 
            {
                Mandant = clientId,
                Modul = checked((short)module),
                Id = checked((short)settingId)
            });
        }

        public void SetClientSetting(SettingId settingId, Modules module, string value)
        {
            SetSetting(_clientContext.ClientId, settingId, module, value);
        }

        public void SetGlobalSetting(SettingId settingId, Modules module, string value)
        {
            SetSetting(0, settingId, module, value);
        }

        private void SetSetting(short clientId, SettingId settingId, Modules module, string value)
        {
            LBSysEinstellungen s = GetSettingEntity(clientId, settingId, module);

            if (s == null)
            {
                // New rows get DataType 1, and their description is the DescriptionAttribute text
                // or, without one, the enum member name.
                _clientContext.DataContext.Insert(new LBSysEinstellungen
                {
                    ClientId = clientId,
                    DataType = 1,
                    Description = GetNameOfSetting(settingId),
                    Id = checked((short)settingId),
                    Module = checked((short)module),
                    Value = value
                });

                _clientContext.EventLog.LogHint(nameof(SettingsManager), string.Format("LBSysEinstellung {0}(Id {1}) mit Wert {2} erstellt", GetNameOfSetting(settingId), settingId.ToString(), value));
            }
            else
            {
                // Plain string equality skips the database write when nothing changed, and updates
                // write no log entry.
                if (s.Value != value)
                {
                    s.Value = value;
                    _clientContext.DataContext.Update(s);
                }
            }
        }

        private string GetNameOfSetting(SettingId settingId)
        {
            return
                settingId.GetType()
                    .GetField(settingId.ToString())
                    .GetCustomAttributes(typeof(DescriptionAttribute), false)
                    .Cast<DescriptionAttribute>()
                    .FirstOrDefault()?.Description ?? settingId.ToString();
        }
    }
}
