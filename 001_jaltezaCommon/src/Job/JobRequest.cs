using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using jalteza.Common.Licensing;

namespace jalteza.Common.Job
{
    /// <summary>
    /// Diese Klasse übergibt Informationen an den Job-Dispatcher.
    /// </summary>
    [ComVisible(false)]
    public class JobRequest
    {
        private string _assemblyPath;
        private string _assemblyName;
        private string _classNamespace;
        private string _className;
        private string _commandName;
        private string _jobName;
        private string _jobId;
        private int _minimumThreads;
        private int _maximumThreads;
        /// <summary>
        /// Milliseconds, so 5 seconds is 5000.
        /// </summary>
        private long _intervall;
        /// <summary>
        /// Date and time are kept in separate DateTime fields. Which part of each is used is up to
        /// the consumer.
        /// </summary>
        private DateTime _startDate;
        private DateTime _startTime;
        private DateTime _endDate;
        private DateTime _endTime;
        private int _successCount;
        private int _errorCount;
        /// <summary>
        /// Set by callers to request a stop. Checked on the next loop, not acted on immediately.
        /// </summary>
        private bool _abortJob;
        private DateTime _lastStart;
        private DateTime _lastEnd;
        private bool _isRunning;
        private License _license;
        private SortedList<string, int> _columnMaxLengthList;

        /// <summary>
        /// Der ClassNamespace ist ein String, der die Namespaces der Klass enthält.
        /// Beispiel: Namespace1.Namespace2.
        /// </summary>
        public string ClassNamespace
        {
            get { return _classNamespace; }
            set { _classNamespace = value;
            }
        }

        /// <summary>
        /// Der AssemblyPath ist der Pfad zum Assembly der Klasse, die als Job ausgeführt werden soll.
        /// </summary>
        public string AssemblyPath
        {
            get { return _assemblyPath; }
            set { _assemblyPath = value;}
        }

        /// <summary>
        /// Der AssemblyName beinhaltet den Namen des Assemblies der Klasse, die als Job ausgeführt werden soll.
        /// </summary>
        public string AssemblyName
        {
            get { return _assemblyName; }
            set { _assemblyName = value;
            }
        }

        ///<summary>
        /// Der Classname enthält den Namen der Klasse, die als Job ausgeführt werden soll.
        ///</summary>
        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        /// <summary>
        /// Der Name der Methode, die im Job als Dispatch-Methode aufgerufen werden soll.
        /// Hinweis: Die Methode muss als <b>public</b> definiert werden!
        /// </summary>
        public string CommandName
        {
            get { return _commandName; }
            set { _commandName = value; }
        }

        /// <summary>
        /// Gibt den Namen des Jobs an, wie er in der Klasse JobManager definiert ist.
        /// </summary>
        public string JobName
        {
            get { return _jobName;
            }
            set { _jobName = value; }
        }

        /// <summary>
        /// Job-ID.
        /// </summary>
        public string JobId
        {
            get { return _jobId; }
            set { _jobId = value; }
        }

        /// <summary>
        /// Minimale Anzahl von Threads.
        /// Wird nicht unterschritten, auch wenn keine Jobs zum weiterverarbeiten anstehen.
        /// </summary>
        public int MinimumThreads
        {
            get { return _minimumThreads; }
            set { _minimumThreads = value; }
        }

        /// <summary>
        /// Maximale Anzahl von Threads.
        /// Wird nicht überschritten.
        /// </summary>
        public int MaximumThreads
        {
            get { return _maximumThreads; }
            set { _maximumThreads = value; }
        }

        /// <summary>
        /// Intervallzeit in Millisekunden.
        /// Legt die Zeit fest, nach der Aufgabe vom OrDispatcher auf Veränderung überprüft wird.
        /// 1 Sekunde = 1000
        /// </summary>
        public long Intervall
        {
            get { return _intervall; }
            set { _intervall = value; }
        }

        /// <summary>
        /// Startdatum
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        /// <summary>
        /// Startzeit.
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        /// <summary>
        /// Enddatum.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        /// <summary>
        /// Endzeit.
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        /// <summary>
        /// Anzahl Erfolgsmeldungen.
        /// </summary>
        public int SuccessCount
        {
            get { return _successCount; }
            set { _successCount = value; }
        }

        /// <summary>
        /// Anzahl Fehlermeldungen.
        /// </summary>
        public int ErrorCount
        {
            get { return _errorCount; }
            set { _errorCount = value; }
        }

        /// <summary>
        /// Legt fest das die nächste Schleife angehalten werden soll.
        /// Das Job wird beendet und der Prozess wird beendet, wenn noch ein Thread übrig ist.
        /// </summary>
        public bool AbortJob
        {
            get { return _abortJob; }
            set { _abortJob = value; }
        }

        /// <summary>
        /// Zeit der letzten Ausführung.
        /// </summary>
        public DateTime LastStart
        {
            get { return _lastStart; }
            set { _lastStart = value; }
        }

        /// <summary>
        /// Zeit der letzten Beendigung.
        /// </summary>
        public DateTime LastEnd
        {
            get { return _lastEnd; }
            set { _lastEnd = value; }
        }

        /// <summary>
        /// Zeigt an, ob der Job gerade ausgeführt wird.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
            set { _isRunning = value; }
        }

        /// <summary>
        /// Übergibt die Lizenz aus dem JobDispatcher als String.<br/>
        /// C-SIDE oder CaseCad-Lizenz.<br/>
        /// Mittels der Property kann die Lizenz aber verändert werden.
        /// </summary>
        public License License
        {
            get { return _license; }
            set { _license = value; }
        }

        /// <summary>
        /// Column-Maxlength-List
        /// </summary>
        public SortedList<string, int> ColumnMaxLengthList
        {
            // Created lazily, so the getter never returns null. Setting null makes the next get
            // create a new empty list.
            get
            {
                if ((_columnMaxLengthList == null))
                {
                    _columnMaxLengthList = new SortedList<string, int>();
                }
                return _columnMaxLengthList;
            }
            set { _columnMaxLengthList = value; }
        }
    }
}
