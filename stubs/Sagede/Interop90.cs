// Stands in for the ERP SDK (Sagede.OfficeLine.Interop90, Sagede.OfficeLine.Wawi.BelegEngine.Interop90): COM wrappers that hand out the real objects.
using System;
using System.Runtime.InteropServices;

namespace Sagede.OfficeLine.Interop90
{
    /// <summary>COM wrapper of the client.</summary>
    [ComVisible(true)]
    public class Mandant
    {
        /// <summary>Wraps an engine client.</summary>
        public Mandant(Sagede.OfficeLine.Engine.Mandant mandant) => GetRealObject = mandant ?? throw new ArgumentNullException(nameof(mandant));

        /// <summary>The engine client.</summary>
        public Sagede.OfficeLine.Engine.Mandant GetRealObject { get; }

        /// <summary>The client id.</summary>
        public short nId => GetRealObject.Id;
    }

    /// <summary>COM wrapper of a parameter bag.</summary>
    [ComVisible(true)]
    public class ParameterBag
    {
        /// <summary>Wraps a parameter bag (a new one when null).</summary>
        public ParameterBag(Sagede.OfficeLine.Shared.ParameterBag parameterBag = null) => GetRealObject = parameterBag ?? new Sagede.OfficeLine.Shared.ParameterBag();

        /// <summary>The parameter bag.</summary>
        public Sagede.OfficeLine.Shared.ParameterBag GetRealObject { get; }
    }

    /// <summary>COM wrapper of a semaphore.</summary>
    [ComVisible(true)]
    public class Semaphore
    {
        /// <summary>Wraps a semaphore.</summary>
        public Semaphore(Sagede.Core.MultiUser.Semaphore semaphore) => GetRealObject = semaphore;

        /// <summary>The semaphore.</summary>
        public Sagede.Core.MultiUser.Semaphore GetRealObject { get; }
    }
}

namespace Sagede.OfficeLine.Wawi.BelegEngine.Interop90
{
    /// <summary>COM wrapper of a document.</summary>
    [ComVisible(true)]
    public class AbfBeleg
    {
        /// <summary>Wraps a document.</summary>
        public AbfBeleg(Beleg beleg) => GetRealObject = beleg;

        /// <summary>The document.</summary>
        public Beleg GetRealObject { get; }
    }

    /// <summary>COM wrapper of a bill of materials.</summary>
    [ComVisible(true)]
    public class AbfBelegStuecklisten
    {
        /// <summary>Wraps a bill of materials.</summary>
        public AbfBelegStuecklisten(BelegStuecklisteCollection stueckliste) => GetRealObject = stueckliste;

        /// <summary>The bill of materials.</summary>
        public BelegStuecklisteCollection GetRealObject { get; }
    }
}
