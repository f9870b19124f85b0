using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using FluentNHibernate;
using FluentNHibernate.Automapping;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Linq;

namespace Telnenia.Norrevan.Api.Extension.DataModule
{
    /// <summary>
    /// Repositories for the same schema share that request's session and transaction, so their
    /// changes commit together in SessionProvider.CloseSessions.
    /// </summary>
    public abstract class Repository
    {
        private ISession currentSession;
        // qual é o assembly que é percorrido em busca de mapeamento
        // The assembly that contains the configuration mappings
        protected abstract Assembly GetAssembly();

        /// <summary>
        /// The factory must be registered before the session is opened, because GetSession throws
        /// when no factory exists for the schema.
        /// </summary>
        public Repository(string schema)
        {
            this.BuildSessionFactory(schema);
            this.currentSession = this.OpenSession(schema);
        }

        public T Get<T>(int id)
        {              
            return this.currentSession.Get<T>(id);
        }

        public IQueryable<T> List<T>()
        {
            return this.currentSession.Query<T>();
        }

        /// <summary>
        /// SaveOrUpdate only queues the write; without submeter it waits for a flush, at the latest
        /// the commit at the end of the request.
        /// </summary>
        public void Save(object item, bool submeter = false)
        {
            // caso o item já exista, NHibernate assume como update, caso não, assume como save
            this.currentSession.SaveOrUpdate(item);

            // submeter evita erro de "query não pode ser executada enquanto processa outra query"
            if (submeter)
                this.currentSession.Flush();
        }

        public void Merge(object item)
        {
            this.currentSession.Merge(item);
        }

        public void Delete(object item)
        {
            this.currentSession.Delete(item);
        }

        /// <summary>
        /// An id with no row is ignored rather than throwing.
        /// </summary>
        public void Delete<T>(int id)
        {
            var item = this.Get<T>(id);

            if (item != null)
                this.currentSession.Delete(item);
        }

        /// <summary>
        /// A null schema means the system schema and maps only types marked SystemEntity; any other
        /// schema maps only unmarked types. Factories are cached per schema name for the life of
        /// the process.
        /// </summary>
        protected virtual ISessionFactory BuildSessionFactory(string schema = null)
        {
            var usaSchemaSistema = false;
            if (schema == null){
                schema = EnvironmentSettings.GetDBSchema();
                usaSchemaSistema = true;
            }
            var sessionFactory = SessionProvider.GetFactory(schema);
            if (sessionFactory == null)
            {
                sessionFactory = Fluently
                            .Configure()
                            .Database(PostgreSQLConfiguration.PostgreSQL82
                                .DefaultSchema(schema)
                                .ConnectionString(c => c.FromConnectionStringWithKey(EnvironmentSettings.GetConnectionStringKey()))
                            )
                            .Mappings(m => this.AddMapping(m, usaSchemaSistema))
                            .BuildSessionFactory();

                SessionProvider.SetFactory(schema, sessionFactory);
            }

            return sessionFactory;
        }

        protected virtual ISession OpenSession(string schema = null)
        {
            if (schema == null)
                schema = EnvironmentSettings.GetDBSchema();

            return SessionProvider.GetSession(schema);
        }

        protected virtual string GetClientSchema(string schema)
        {
            return schema;
        }

        // incluí mapeamento do assemply informado
        private void AddMapping(MappingConfiguration m, bool sistema)
        {
            var assembly = this.GetAssembly();

            // percorre todo os tipos do assembly em busca dos mapeamentos das entidades
            foreach(var type in assembly.GetTypes())
            {
                // se o mapeamento do tipo foi encontrado no assemly, inclui no mapping para a session factory
                if (IsMappingOf<IMappingProvider>(type) && sistema == IsSystemEntity(type))
                    m.FluentMappings.Add(type);
            }
        }

        private static bool IsSystemEntity(Type type)
        {
            return type.GetCustomAttributes<SystemEntityAttribute>().Count() > 0;
        }

        /// <summary>
        /// Generic types are skipped, so only closed, concrete mapping classes are registered.
        /// </summary>
        private static bool IsMappingOf<T>(Type type)
        {
            return !type.IsGenericType && typeof(T).IsAssignableFrom(type);
        }

    }
}
