using System.Runtime.InteropServices;
using jalteza.Common.Events;
using System.Collections.Generic;

namespace jalteza.Common.Job
{
    /// <summary>
    /// Diese Klasse übergibt Informationen vom Job-Dispatcher an das aufrufende Anwendungsprogramm (CaseCad oder C-SIDE).
    /// </summary>
    [ComVisible(false)]
    public class JobResponse
    {
        public JobResponse()
        {
            // The list is created here and has no setter, so EventList is never null. Callers add
            // to this same instance.
            _eventList = new List<EventType>();
        }

        private int _jobsTotal;
        private int _jobsSuccessful;
        private int _threadsTotal;
        private JobRequest _jobRequest;
        private List<EventType> _eventList;

        /// <summary>
        /// Carried along only, not read anywhere in this class.
        /// </summary>
        private string _testValue;       
        /// <summary>
        /// Anzahl aller ausgeführten Jobs.
        /// </summary>
        public int JobsTotal
        {
            get { return _jobsTotal; }
            set { _jobsTotal = value; }
        }

        /// <summary>
        /// Anzahl der erfolgreich ausgeführten Jobs
        /// </summary>
        public int JobsSuccessful
        {
            get { return _jobsSuccessful; }
            set { _jobsSuccessful = value; }
        }

        /// <summary>
        /// Anzahl der gestarteten Threads
        /// </summary>
        public int ThreadsTotal
        {
            get { return _threadsTotal; }
            set { _threadsTotal = value; }
        }

        /// <summary>
        /// Gibt den Request-Parameter für den Job wieder.<br/>
        /// Von hier aus ist es möglich, auf die Daten des Job-Requests zurückzugreifen.
        /// </summary>
        public JobRequest JobRequest
        {
            get { return _jobRequest; }
            set { _jobRequest = value; }
        }
        
        /// <summary>
        /// Entält die Ereignisse die bei der gesamten Ausführung auftreten.
        /// Bitte beachten Sie, dass alle Meldungen aufgezeichnet werden!
        /// </summary>
        public List<EventType> EventList { get { return _eventList; } }

        /// <summary>
        /// [Für zukünftige Versionen]<br/>
        /// Durch Parameter lassen sich globale Variablen und Optionen definieren.
        /// Siehe Protokoll-Events.
        /// </summary>
        public string TestValue
        {
            get { return _testValue; }
            set { _testValue = value; }
        }

    }
}
