/*
 * Exposes connection event handling through IEventService: the security warning check, risky-event
 * detection and settings, and the three execution hooks for connection init, before connect and
 * after connect. Every member forwards to the static EventManager.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class EventService : IEventService
    {
        public string ServiceName => nameof(EventService);

        public void CheckEventSecurityWarning(ConnectionEngine engine, Connection connection)
        {
            EventManager.CheckEventSecurityWarning(engine, connection);
        }

        public bool ContainsRiskyEvent(Connection connection)
        {
            return EventManager.ContainsRiskyEvent(connection);
        }

        /// <summary>
        /// The boolean is returned without change, and the service adds no checks around the hook.
        /// </summary>
        public bool ExecuteOnAfterConnect(ConnectionEngine engine, Connection connection)
        {
            return EventManager.ExecuteOnAfterConnect(engine, connection);
        }

        /// <summary>
        /// The prompt object is passed through to the manager as given.
        /// </summary>
        public bool ExecuteOnBeforeConnect(ConnectionEngine engine, Connection connection, OpenSessionComment prompt)
        {
            return EventManager.ExecuteOnBeforeConnect(engine, connection, prompt);
        }

        public bool ExecuteOnConnectionInit(ConnectionEngine engine, Connection connection)
        {
            return EventManager.ExecuteOnConnectionInit(engine, connection);
        }

        public RiskyEvents RiskyEventsSettings(ConnectionEngine engine)
        {
            return EventManager.RiskyEventsSettings(engine);
        }
    }
}
