/*
 * Holds one process-wide IServiceLocator behind a set-once static property, plus an attribute that
 * tags properties with a service name.
 */
using System;

namespace GalsaNia.Core.Service
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ServiceDependency : Attribute
    {
        public string serviceName;

        public ServiceDependency(string serviceName)
        {
            this.serviceName = serviceName;
        }
    }

    public static class ServiceLocator
    {
        public static IServiceLocator Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                // Once a non-null locator is set, any further assignment throws, even one that
                // passes the same instance.
                if (_instance != null) throw new Exception("Only one service Locator may be set!");
                _instance = value;
            }
        }
    
        private static IServiceLocator _instance;
    }
}
