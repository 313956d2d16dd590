using System.Reflection;
using System.Runtime.InteropServices;

namespace jalteza.Common.Job
{
    /// <summary>
    /// Holds what a reflection call needs: the target instance, the method and the arguments.
    /// TargetParameters must match MethodInfo's parameter list when invoked.
    /// </summary>
    [ComVisible(false)]
    public class ReflectionJobObject
    {
        private object _targetClass;
        private object[] _targetParameters;
        private MethodInfo _methodInfo;
        private JobRequest _jobRequest;

        ///<summary>
        /// Die Klassenobjekt diese Instanz kann vom JobDispatcher für eine spezifische Job-Klasse belegt werden.
        ///</summary>
        public object TargetClass
        {
            get { return _targetClass; }
            set { _targetClass = value;
            }
        }

        /// <summary>
        /// Die Parameter der Methode, die mit dieser Instanz ausgeführt werden soll.
        /// </summary>
        public object[] TargetParameters
        {
            get { return _targetParameters; }
            set { _targetParameters = value;
            }
        }

        /// <summary>
        /// Methodenobjekt der Methode, die aufgerufen werden soll.
        /// </summary>
        public MethodInfo MethodInfo
        {
            get { return _methodInfo; }
            set { _methodInfo = value; }
        }

        /// <summary>
        /// Request-Parameter des Jobs.
        /// </summary>
        public JobRequest JobRequest
        {
            get { return _jobRequest; }
            set { _jobRequest = value; }
        }
    }
}
