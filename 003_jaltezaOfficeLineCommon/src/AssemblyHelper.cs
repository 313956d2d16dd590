namespace jalteza.OfficeLine.Common
{
    using System.Runtime.InteropServices;
    using jalteza.Common.Composition;
    using Sagede.OfficeLine.Engine;
    using Sagede.OfficeLine.Wawi.Tools;
    using CommonAssemblyHelper = global::jalteza.Common.Assembly.AssemblyHelper;

    /// <summary>
    /// Stellt Methoden bereit, um Interfaces für Modulschnittstellen zu laden.
    /// </summary>
    [ComVisible(false)]
    public class AssemblyHelper
    {
        /// <summary>
        /// Ermittelt eine zu verwendende Assemblydatei anhand des Namens und lädt eine Instanz der angegebenen Klasse.
        /// </summary>
        /// <remarks>
        /// Ruft <see cref="jalteza.Common.Assembly.AssemblyHelper.GetInstance{T}"/> auf.
        /// </remarks>
        /// <typeparam name="T">Der Typ des zu instanziierenden Interfaces.</typeparam>
        /// <param name="mandant">Die zu verwendende Mandanteninstanz.</param>
        /// <param name="className">Der vollständige Typname der zu instanziierenden Klasse.</param>
        /// <param name="assemblyName">Der Name der zu verwendenden Assemblydatei.</param>
        /// <returns>Eine Instanz der angegebenen Klasse.</returns>
        public static T LoadAssembly<T>(Mandant mandant, string className, string assemblyName)
        {
            // A test path from IocFactory, when set, takes the place of the suite's shared folder;
            // e.g. assemblyName "X.dll" gives "<folder>\X.dll". The mandant argument is not used.
            return CommonAssemblyHelper.GetInstance<T>(
                className,
                (IocFactory.TestAssemblyPath ?? Utilities.GetOfficeLineSharedPath()) + "\\" + assemblyName);
        }
    }
}
