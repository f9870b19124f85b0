using System;
using System.Web;
using NHibernate;
using System.Collections.Generic;
using NHibernate.Cfg;

namespace Telnenia.Norrevan.Api.Extension.DataModule
{
    /// <summary>
    /// Factories are process-wide; sessions live in HttpContext.Items, so each web request gets its
    /// own and none exist outside a request.
    /// </summary>
    public class SessionProvider
    {
        private const string SESSION_KEY = "CONTEXT_SESSION";
        private static Dictionary<string, ISessionFactory> _factories = new Dictionary<string, ISessionFactory>();


        public static ISessionFactory GetFactory(string key)
        {
            if (_factories.ContainsKey(key))
                return _factories[key];
            else
                return null;
        }

        /// <summary>
        /// The first factory registered for a key is kept; later ones are ignored.
        /// </summary>
        public static void SetFactory(string key, ISessionFactory factory)
        {
            if (_factories.ContainsKey(key))
                return;

            _factories[key] = factory;

        }
        private static Dictionary<string, ISession> _sessions
        {
            get
            {
                Dictionary<string, ISession> dic;

                dic = HttpContext.Current.Items[SESSION_KEY] as Dictionary<string, ISession>;

                if (dic == null)
                {
                    dic = new Dictionary<string, ISession>();
                    HttpContext.Current.Items[SESSION_KEY] = dic;
                }

                return dic;
            }
        }

        /// <summary>
        /// The first call in a request opens the session and begins its transaction; later calls
        /// return that same session.
        /// </summary>
        public static ISession GetSession(string key)
        {
  
            if (!SessionProvider._sessions.ContainsKey(key))
            {
                ISessionFactory factory = SessionProvider.GetFactory(key);
                if (factory == null)
                    throw new System.ApplicationException("Factory não carregada antes de usar sessão.");

                _sessions[key] = factory.OpenSession();
                _sessions[key].BeginTransaction();
            }

            return _sessions[key];
        }

        /// <summary>
        /// Meant to run at the end of a request. If any commit or close fails, every still-active
        /// transaction is rolled back, every session closed and the error rethrown; sessions
        /// already committed stay committed.
        /// </summary>
        public static void CloseSessions()
        {
            foreach (var kv in _sessions)
            {
                try
                {
                    if (kv.Value.Transaction != null && kv.Value.Transaction.IsActive)
                        kv.Value.Transaction.Commit();

                    kv.Value.Close();
                }
                catch (Exception)
                {
                    SessionProvider.RollbackTransactions();
                    foreach (var session in _sessions.Values)
                        session.Dispose();
                    _sessions.Clear();
                    throw;
                }
            }

            // Clearing lets a later call in the same request open fresh sessions.
            _sessions.Clear();
        }

        public static void RollbackTransactions()
        {
            foreach (var kv in _sessions)
            {
                if (kv.Value.Transaction != null && kv.Value.Transaction.IsActive)
                    kv.Value.Transaction.Rollback();
            }
        }


    }
}
