// Stands in for the ERP SDK (Sagede.OfficeLine.Interop90, Sagede.OfficeLine.Wawi.BelegEngine.Interop90): COM wrappers that hand out the real objects.
using System;
using System.Runtime.InteropServices;

namespace Sagede.OfficeLine.Interop90
{
    /// <summary>COM wrapper of the client.</summary>
    [ComVisible(true)]
    public class Mandant
    {
        public Mandant(Sagede.OfficeLine.Engine.Mandant mandant) => GetRealObject = mandant ?? throw new ArgumentNullException(nameof(mandant));

        public Sagede.OfficeLine.Engine.Mandant GetRealObject { get; }

        public short nId => GetRealObject.Id;
    }

    /// <summary>COM wrapper of a parameter bag.</summary>
    [ComVisible(true)]
    public class ParameterBag
    {
        /// <summary>Wraps a parameter bag (a new one when null).</summary>
        public ParameterBag(Sagede.OfficeLine.Shared.ParameterBag parameterBag = null) => GetRealObject = parameterBag ?? new Sagede.OfficeLine.Shared.ParameterBag();

        public Sagede.OfficeLine.Shared.ParameterBag GetRealObject { get; }
    }

    /// <summary>COM wrapper of a semaphore.</summary>
    [ComVisible(true)]
    public class Semaphore
    {
        public Semaphore(Sagede.Core.MultiUser.Semaphore semaphore) => GetRealObject = semaphore;

        public Sagede.Core.MultiUser.Semaphore GetRealObject { get; }
    }
}

namespace Sagede.OfficeLine.Wawi.BelegEngine.Interop90
{
    /// <summary>COM wrapper of a document.</summary>
    [ComVisible(true)]
    public class AbfBeleg
    {
        public AbfBeleg(Beleg beleg) => GetRealObject = beleg;

        public Beleg GetRealObject { get; }
    }

    /// <summary>COM wrapper of a bill of materials.</summary>
    [ComVisible(true)]
    public class AbfBelegStuecklisten
    {
        public AbfBelegStuecklisten(BelegStuecklisteCollection stueckliste) => GetRealObject = stueckliste;

        /// <summary>The bill of materials.</summary>
        public BelegStuecklisteCollection GetRealObject { get; }
    }
}
