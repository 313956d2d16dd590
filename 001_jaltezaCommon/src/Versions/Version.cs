using System;
using System.Web;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using jalteza.Common.DataAccess.Entities;
using System.Linq;






namespace jalteza.Common.Versions
{
    /// <summary>
    /// Diese Klasse bietet grundlegende Funktionalitäten zur Versionsverwaltung von jalteza-Anwendungen.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class Version
    {
        private const char Versiondelimiter = '.';
        internal Version() { }
        
        /// <summary>
        /// Expects at least three dot-separated numeric parts, e.g. "4.12.3" gives 4, 12 and 3.
        /// Parts after the third are ignored. Fewer parts throw IndexOutOfRangeException, and a
        /// non-numeric part throws FormatException.
        /// </summary>
        public Version(string version)
        {
            SetVersion(Convert.ToInt32(version.Split(Versiondelimiter)[0]), 
                Convert.ToInt32(version.Split(Versiondelimiter)[1]), 
                Convert.ToInt32(version.Split(Versiondelimiter)[2]));
        }

        public Version(int majorVersion, int minorVersion, int patchLevel)
        {
            SetVersion(majorVersion, minorVersion, patchLevel);
        }

        private int _majorVersion;
        private int _minorVersion;
        private int _patchLevel;
        /// <summary>
        /// The only place the three parts are assigned, so an instance never changes after
        /// construction.
        /// </summary>
        private void SetVersion(int majorVersion, int minorVersion, int patchLevel)
        {
            _majorVersion = majorVersion;
            _minorVersion = minorVersion;
            _patchLevel = patchLevel;
        }

/// <summary>
/// Überprüft ob die übergebene Version der aktuellen Version gleich ist.
/// </summary>
/// <param name="versionToCompare">übergebene Version die mit der aktuellen verglichen wird.</param>
public bool IsEqual(string versionToCompare)
        {
            // Parses the string the same way as the string constructor, with the same exceptions
            // for short or non-numeric input.
            return IsEqual(Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[0]), 
                Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[1]), 
                Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[2]));
        }

/// <summary>
/// Überprüft ob die übergebene Version der aktuellen Version gleich ist.
/// </summary>
/// <param name="majorVersionToCompare">Major-Version der zu vergleichenden Version.</param>
/// <param name="minorVersionToCompare">Minor-Version der zu vergleichenden Version.</param>
/// <param name="patchLevelToCompare">Patch-Level der zu vergleichenden Version.</param>
public bool IsEqual(int majorVersionToCompare, int minorVersionToCompare, int patchLevelToCompare)
        {
            if (majorVersionToCompare == _majorVersion && minorVersionToCompare == _minorVersion && patchLevelToCompare == _patchLevel)
            {
                return true;
            }
            return false;
        }

/// <summary>
/// Überprüft ob die übergebene Version höher ist als die aktuelle Version.
/// </summary>
/// <param name="versionToCompare">die übergebene Version.</param>
public bool IsGreater(string versionToCompare)
        {
            return IsGreater(Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[0]), 
                Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[1]), 
                Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[2]));
        }

/// <summary>
/// Überprüft ob die übergebene Version höher ist als die aktuelle Version.
/// </summary>
/// <param name="majorVersionToCompare">Major-Version der zu vergleichenden Version.</param>
/// <param name="minorVersionToCompare">Minor-Version der zu vergleichenden Version.</param>
/// <param name="patchLevelToCompare">Patch-Level der zu vergleichenden Version.</param>
public bool IsGreater(int majorVersionToCompare, int minorVersionToCompare, int patchLevelToCompare)
        {
            // Compares major, then minor, then patch. A lower part is only checked when all higher
            // parts are equal, so 2.0.0 counts as greater than 1.9.9.
            if (majorVersionToCompare > _majorVersion)
            {
                return true;
            }
            if (majorVersionToCompare == _majorVersion && minorVersionToCompare > _minorVersion)
            {
                return true;
            }
            if (majorVersionToCompare == _majorVersion && minorVersionToCompare == _minorVersion && patchLevelToCompare > _patchLevel)
            {
                return true;
            }
            return false;
        }

/// <summary>
/// Überprüft ob die übergebene Version kleiner ist als die aktuelle Version.
/// </summary>
/// <param name="versionToCompare">die übergebene Version.</param>
public bool IsLower(string versionToCompare)
        {
            return IsLower(Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[0]), 
                Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[1]), 
                Convert.ToInt32(versionToCompare.Split(Versiondelimiter)[2]));
        }

/// <summary>
/// Überprüft ob die übergebene Version kleiner ist als die aktuelle Version.
/// </summary>
/// <param name="majorVersionToCompare">Major-Version der zu vergleichenden Version.</param>
/// <param name="minorVersionToCompare">Minor-Version der zu vergleichenden Version.</param>
/// <param name="patchLevelToCompare">Patch-Level der zu vergleichenden Version.</param>
public bool IsLower(int majorVersionToCompare, int minorVersionToCompare, int patchLevelToCompare)
        {
            // Mirrors IsGreater. Returns true when the passed version is below this one, e.g.
            // 1.9.9 against 2.0.0.
            if (majorVersionToCompare < _majorVersion)
            {
                return true;
            }
            if (majorVersionToCompare == _majorVersion && minorVersionToCompare < _minorVersion)
            {
                return true;
            }
            if (majorVersionToCompare == _majorVersion && minorVersionToCompare == _minorVersion && patchLevelToCompare < _patchLevel)
            {
                return true;
            }
            return false;
        }

/// <summary>
/// Gibt die Major-Version der Anwendung zurück.
/// </summary>
public int MajorVersion { get { return _majorVersion; } }

/// <summary>
/// Gibt die Minor-Version der Anwendung zurück.
/// </summary>
public int MinorVersion { get { return _minorVersion; } }

/// <summary>
/// Gibt das Patch-Level der Anwendung zurück.
/// </summary>
public int PatchLevel { get { return _patchLevel; } }

/// <summary>
/// Gibt die Version der Anwendung im Format '# . # . #' zurück.
/// </summary>
public string VersionNumber { get { return System.Convert.ToString(_majorVersion) + System.Convert.ToString(Versiondelimiter) + System.Convert.ToString(_minorVersion) + System.Convert.ToString(Versiondelimiter) + System.Convert.ToString(PatchLevel); } }

/// <summary>
/// Gibt die Titelzeile zurück, sofern das Patch-Level eine Zahl ist.
/// </summary>
/// <param name="title">Titelzeile.</param>
/// <param name="patchLevel">Patch-Level String.</param>
public static string FormatTitle(string title, string patchLevel)
        {
            return FormatTitle(title, patchLevel, null);
        }

        /// <summary>
        /// Gibt die Titelzeile zurück, sofern das Patch-Level eine Zahl ist.
        /// </summary>
        /// <param name="title">Titelzeile.</param>
        /// <param name="patchLevel">Patch-Level String.</param>
        /// <param name="versionDate">Build-Date.</param>
        public static string FormatTitle(string title, string patchLevel, DateTime? versionDate)
        {
            // Only checks that patchLevel parses as an int. The title is returned unchanged,
            // otherwise ArgumentException is thrown.
            int i = 0;
            if (int.TryParse(patchLevel, out i))
            {
                return title;
            }
            throw new ArgumentException("Das Argument patchLevel muss eine Zahl enthalten.", "patchLevel");
        }

        /// <summary>
        /// Returns the latest install date of the module recorded for this machine name. Returns
        /// null when no row with a date exists, because Max over nullable values gives null on an
        /// empty sequence.
        /// </summary>
        public static DateTime? GetModuleVersionDateForCurrentHost(IClientContext clientContext, Modules module)
        {
            var selectCommand = clientContext.DataContext.GetSelectCommand<LBSysVersionen>()
                                + @"WHERE ModulID = @ModuleId
                        AND Hostname = @Hostname
                        AND Datum IS NOT NULL";

            // checked makes a module value outside the short range throw OverflowException instead
            // of wrapping.
            return clientContext.DataContext.GetResultList<LBSysVersionen>(selectCommand, new { ModuleId = checked((short)module), Hostname = Environment.MachineName }).Max(v => v.Date);
        }

    }
}
