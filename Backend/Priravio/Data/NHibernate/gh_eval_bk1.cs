using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Engine;
using NHibernate.Linq;
using NHibernate.Loader.Criteria;
using NHibernate.Persister.Entity;
using NHibernate.Stat;
using NHibernate.Transform;
using NHibernate.Type;
using NHibernate.Util;

namespace Priravio.Data.NHibernate
{
    /// <summary>
    /// Represents a non-caching, NHibernate-powered session that allows the execution of CRUD database operations
    /// in an efficient manner where firstlevel cache is not needed, or complete control over the sessions lifetime is required.
    /// </summary>
    sealed class gh_eval_bk1 : gh_eval_bkg, IDisposable {
        readonly IStatelessSession session;

        [NonSerialized]
        string name;

        public gh_eval_bk1(IStatelessSession session) {
            this.session = session;
        }

        /// <summary>
        /// Disposes all managed and unmanaged resources and cleans up the instance.
        /// </summary>
        public void Dispose()
        {
            session.Dispose();
        }

        /// <summary>
        /// Closes the underlying session.
        /// </summary>
        public void sy() {
            session.Close();
        }

        /// <summary>
        /// Lets you configure the batch size of the underlying session
        /// </summary>
        /// <param name="batchSize">Number representing the batch size to set</param>
        public gh_eval_bkg eval_ud( int batchSize ) {
            session.SetBatchSize( batchSize );
            return this;
        }

        /// <summary>
        ///  Persist the given transient instance.
        /// </summary>
        /// <param name="entity">Transient instance of an object to persist.</param>
        public System.Threading.Tasks.Task<object> eval_sa( object entity, System.Threading.CancellationToken cancellationToken = default( System.Threading.CancellationToken )) {
            return session.InsertAsync( entity, cancellationToken );
        }

        /// <summary>
        /// Persist the given entity under the specified entity name.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">Transient instance of an object to persist.</param>
        public System.Threading.Tasks.Task<object> eval_sb(string entityName, object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
            return session.InsertAsync(entityName, entity, cancellationToken);
        }
        
        /// <summary>
        /// Always returns false.
        /// </summary>
        /// <param name="entity">An instance of a persistent class.</param>
        public bool eval_s0(object entity) {
           return false;
        }
        
        /// <summary>
        /// Flushes this session
        /// </summary>
        public System.Threading.Tasks.Task eval_r0(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) { 
            return session.GetSessionImplementation().FlushAsync(cancellationToken);
        }
        
        /// <summary>
        /// Always returns false.
        /// </summary>
        public System.Threading.Tasks.Task<bool > eval_r1(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return System.Threading.Tasks.Task.FromResult(false);
        }
        
        /// <summary>
        /// Does nothing and returns a completed task.
        /// </summary>
        /// <param name="entity">An instance of a persistent class.</param>
        public Task eval_r2(Object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
            return Task.CompletedTask;
        }
		
				/// <summary>
        /// Persist the given transient instance, first assigning a generated identifier.  (Or
        /// using the current value of the identifier property if the <c>assigned</c>
        /// generator is used.)
        /// </summary>
        /// <param name="entity">Transient instance of an object to persist.</param>
        public System.Threading.Tasks.Task<object> eval_r3(object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
            return session.InsertAsync(entity, cancellationToken);
        }
        
        /// <summary>Persist the given transient instance with a specific id</summary>
        /// <param name="entity">Transient instance of an object to persist.</param>
        /// <param name="id">The identifying value to assign to the instance.</param>
        public System.Threading.Tasks.Task eval_r4(object entity, object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {            
            AssignIdentifier(entity, id); //first assign the given identifier
            return session.InsertAsync(entity, cancellationToken);
        }

        ///<summary>Inserts the specified entity under the given entity name.</summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">Transient instance of an object to persist.</param>
        public System.Threading.Tasks.Task<object> eval_r5(string entityName, object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
            return session.InsertAsync(entityName, entity, cancellationToken);
        }

        /// <summary>Insert a stateless entity with a specific id</summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="id">The identifying value of a particular instance of the entity.</param>
        public System.Threading.Tasks.Task eval_r6(string entityName, object entity, object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            AssignIdentifier(entityName, entity, id, session.GetSessionImplementation());

            System.Threading.Tasks.Task task = session.InsertAsync(entityName, entity, cancellationToken); //now save the changes

            return task;
        }

        ///<summary>Inserts the specified entity.</summary>
        /// <param name="entity">The entity used to perform the operation.</param>
        public System.Threading.Tasks.Task eval_r7(object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.InsertAsync(entity, cancellationToken);
        }

        /// <summary>
        /// Inserts or updates the given instance using the specified entity name.
        /// </summary>
        /// <param name="entityName">entity name</param>
        /// <param name="entity">Instance of an object to persist.</param>
        /// <remarks>
        /// The instance is inserted when it has no identifier or an unsaved one, otherwise it is updated.
        /// </remarks>
        public System.Threading.Tasks.Task eval_r8(string entityName, object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
            object result = GetIdentifier(entityName, entity);
            Type type = result == null ? null : result.GetType();

            //check if we have an insert scenario
            if (result == null || IsUnsavedIdentifier(type, result))
                return session.InsertAsync(entityName, entity, cancellationToken);
            else //update
                return session.UpdateAsync(entityName, entity, cancellationToken);
        }

        /// <summary>
        /// Inserts or updates the given instance using the specified entity name.
        /// </summary>
        /// <param name="entityName">entity name</param>
        /// <param name="entity">Instance of an object to persist.</param>
        /// <param name="id">The identifying value to assign when the instance is inserted.</param>
        /// <remarks>
        /// The instance is inserted when it has no identifier or an unsaved one, otherwise it is updated.
        /// </remarks>
        public System.Threading.Tasks.Task eval_r9(string entityName, object entity, object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
            object result = GetIdentifier(entityName, entity);
            Type type = result == null ? null : result.GetType();

            //check for update
            if (result != null && !IsUnsavedIdentifier(type, result))
                return session.UpdateAsync(entityName, entity, cancellationToken);

            //insert scenario, assign the given identifier if it differs
            if (!id.Equals(result))
                AssignIdentifier(entityName, entity, id, session.GetSessionImplementation());

            return session.InsertAsync(entityName, entity, cancellationToken);
        }

        /// <summary>
        /// Update the persistent instance with the identifier of the given detached 
        /// instance.
        /// </summary>
        /// <param name="entity">A detached instance containing updated state.</param>
        public System.Threading.Tasks.Task eval_sc(object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.UpdateAsync(entity, cancellationToken);
        }

        /// <summary>
        /// Update the persistent instance with the identifier of the given detached instance.
        /// </summary>
        /// <param name="entity">A detached instance containing updated state.</param>
        /// <param name="id">An identifier value.</param>
        public System.Threading.Tasks.Task eval_sd(object entity, object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            AssignIdentifier(entity, id);
            return session.UpdateAsync(entity, cancellationToken);
        }

        /// <summary>
        /// Update the given detached instance using the specified entity name.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">A detached instance containing updated state.</param>
        public System.Threading.Tasks.Task eval_se(string entityName, object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.UpdateAsync(entityName, entity, cancellationToken);
        }

        /// <summary>
        /// Update the given detached instance using the specified entity name.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">A detached instance containing updated state.</param>
        /// <param name="id">An identifier value.</param>
        public System.Threading.Tasks.Task eval_sf(string entityName, object entity, object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
            AssignIdentifier(entityName, entity, id, session.GetSessionImplementation());
            return session.UpdateAsync(entityName, entity, cancellationToken); //save the changes
        }

        /// <summary>
        ///  Not supported by a stateless session.
        /// </summary>
        /// <param name="entity">A detached instance containing updated state..</param>
        public System.Threading.Tasks.Task eval_sg(object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">A detached instance containing updated state..</param>
        public System.Threading.Tasks.Task eval_sh(string entityName, object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Remove a persistent instance
        /// </summary>
        /// <param name="entity">an instance of a persistent class</param>
        public System.Threading.Tasks.Task eval_si(object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.DeleteAsync(entity, cancellationToken);
        }

        /// <summary>
        /// Remove a persistent instance
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">an instance of a persistent class</param>
        public System.Threading.Tasks.Task eval_sj(string entityName, object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.DeleteAsync(entityName, entity, cancellationToken);
        }

        /// <summary>
        /// Create a query based on an HQL query and execute it.
        /// </summary>
        /// <param name="query">An HQL query</param>
        public System.Threading.Tasks.Task<int> eval_sk(string query, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.CreateQuery(query).ExecuteUpdateAsync(cancellationToken);
        }

        /// <summary>
        /// Create a query based on an HQL query and execute it.
        /// </summary>
        /// <param name="query">An HQL query</param>
        /// <param name="value">SetParameter on position 0</param>
        /// <param name="type">Hibernate type to use with the parameter</param>
        public System.Threading.Tasks.Task<int> eval_sl(string query, object value, IType type, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.CreateQuery(query).SetParameter(0, value, type).ExecuteUpdateAsync(cancellationToken);
        }

        /// <summary>
        /// Create a query based on an HQL query and execute it.
        /// </summary>
        /// <param name="queryString">An HQL query</param>
        /// <param name="values">An array of ordered parameters to be set</param>
        /// <param name="types">An array of Hibernate types that will be used as the parameter types</param>
        public System.Threading.Tasks.Task<int> eval_sm(string queryString, object[] values, IType[] types, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            IQuery query = BuildQuery(queryString, values, types);
            System.Threading.Tasks.Task<int> task = query.ExecuteUpdateAsync(cancellationToken);

            return task;
        }

        /// <summary>
        /// Creates an HQL query and sets its positional parameters.
        /// </summary>
        /// <param name="queryString">The HQL query.</param>
        /// <param name="values">The parameters </param>
        /// <param name="types">The parameter types</param>
        /// <returns>
        /// An instance of a class that implements <see cref="IQuery"/>
        /// </returns>
        IQuery BuildQuery(string queryString, object[] values, IType[] types) {
            IQuery query = session.CreateQuery(queryString);
            int i = 0;

            while(i < values.Length)
                query.SetParameter(i, values[i], types[i++]);

            return query;
        }

        /// <summary>
        /// Eagerly fetch the entity with the given id
        /// </summary>
        /// <param name="type">Type of the entity wanted to be loaded</param>
        /// <param name="id">Id of the entity that is required to be loaded</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public System.Threading.Tasks.Task<object> eval_sq(Type type, object id, LockMode lockMode, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.GetAsync(type.FullName, id, lockMode, cancellationToken);
        }

        /// <summary>
        /// Eagerly fetch the entity with the given id
        /// </summary>
        /// <param name="entityName">Full name of the entity wanted to be loaded</param>
        /// <param name="id">Id of the entity that is required to be loaded</param>
        public System.Threading.Tasks.Task<object> eval_sr(string entityName, object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.GetAsync(entityName, id, cancellationToken);
        }

        /// <summary>
        /// Eagerly fetch the entity with the given id
        /// </summary>
        /// <param name="id">Id of the entity wanted to be loaded</param>
        public System.Threading.Tasks.Task<T> eval_ss<T>(object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.GetAsync<T>(id, cancellationToken);
        }

        /// <summary>
        /// Eagerly get the entity with the given id
        /// </summary>
        /// <param name="entityName">Full type name of the entity wanted to be retrieved from the database</param>
        /// <param name="id">Entity id that needs to be retrieved</param>
        /// <param name="lockMode">Mode to lock the entity while retrieving it</param>
        /// <returns>An instance of an object</returns>
        public System.Threading.Tasks.Task<object> eval_k(string entityName, object id, LockMode lockMode, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.GetAsync(entityName, id, lockMode, cancellationToken);
        }

        /// <summary>
        /// Eagerly get the entity with the given id
        /// </summary>
        /// <param name="id">Entity id that needs to be retrieved</param>
        /// <param name="lockMode">Mode to lock the entity while retrieving it</param>
        /// <returns>An instance of <typeparamref name="T"/></returns>
        public System.Threading.Tasks.Task<T> eval_st<T>(object id, LockMode lockMode, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.GetAsync<T>(id, lockMode, cancellationToken);
        }

        /// <summary>
        /// Return the name of the entity class
        /// </summary>
        public System.Threading.Tasks.Task<string> eval_su(object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {            
            return Task.FromResult(entity.GetType().FullName);
        }

        /// <summary>
        /// Flush the session to the database
        /// </summary>
        public void sv() {
            session.GetSessionImplementation().Flush();
        }

        /// <summary>
        /// Disconnect the session from the underlying database connection. 
        /// </summary>
        public System.Data.Common.DbConnection eval_sw()
        {
            session.Connection.Close();
            return session.Connection;
        }

        /// <summary>
        /// Reopens the underlying database connection.
        /// </summary>
        public void eval_sx() {
            session.Connection.Open();
        }

        public void eval_j(System.Data.Common.DbConnection connection) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Retrieve an Identifier of an already existing object.
        /// </summary>
        /// <param name="entity">The entity from wich the underlying identifier will be retrieved.</param>
        public object eval_sz(object entity)
        {
            return GetIdentifier(null, entity, session.GetSessionImplementation());
        }
        
        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="entity">A persistent instance</param>
        public void s1(object entity) {
        }
        /// <summary>
        /// Insert a stateless entity
        /// </summary>
        /// <param name="entity">A persistent instance</param>
        public object s2(object entity) {
            return session.Insert(entity);
        }
        
        /// <summary>
        /// Insert a stateless entity with a specific id
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="id">The identifying value of a particular instance of the entity.</param>
        public void s3(object entity, object id) {
            AssignIdentifier(entity, id);//first assign the given identifier

            session.Insert(entity); //now save the changes
        }
        
        /// <summary>
        /// Insert a stateless entity under the given entity name
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">An instance of the entity.</param>
        public object s4(string entityName, object entity)
        {            
            return session.Insert(entityName, entity);
        }
        
        /// <summary>
        /// Insert a stateless entity with a specific id
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="id">The identifying value of a particular instance of the entity.</param>
        public void s5(string entityName, object entity, object id)
        {
            AssignIdentifier(entityName, entity, id, session.GetSessionImplementation());//first assign the given identifier

            session.Insert(entityName, entity); //now save the changes
        }
        
        /// <summary>
        /// Inserts or updates the stateless entity
        /// </summary>
        /// <param name="entity">An instance of the entity that will be inserted or used to update an existing instance</param>
        public void eval_s6(object entity)
        {
            eval_s7(entity.GetType().FullName, entity);
        }
        
        /// <summary>
        /// Inserts or updates the stateless entity depending on whether its identifier is unsaved
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">An instance of the entity.</param>
        public void eval_s7(string entityName, object entity)
        {
            object result = GetIdentifier(entityName, entity);
            Type type = result == null ? null : result.GetType();

            //check if we have an insert scenario
            if (result == null || IsUnsavedIdentifier(type, result))
            {
                session.Insert(entityName, entity);
                return;
            }

            //update
            session.Update(entityName, entity);
        }
        
        /// <summary>
        /// Inserts or updates the stateless entity depending on whether its identifier is unsaved
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="id">The identifying value to assign when the entity is inserted.</param>
        public void eval_s8(string entityName, object entity, object id) {
            object result = GetIdentifier(entityName, entity);
            Type type = result == null ? null : result.GetType();

            //check for update
            if (result != null && !IsUnsavedIdentifier(type, result)) {
                session.Update(entityName, entity);
                return;
            }

            //insert scenario, assign the given identifier if it differs
            if(!id.Equals(result))
                AssignIdentifier(entityName, entity, id, session.GetSessionImplementation());

            session.Insert(entityName, entity);
        }

        static bool IsUnsavedIdentifier(Type type, object id) //checks for unsaved primitive identifier values
        {
            if (!type.IsValueType || !type.IsPrimitive)
                return false;

            return id.ToString() == "0";
        }
        
        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public System.Threading.Tasks.Task eval_sn(object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.RefreshAsync(entity, cancellationToken);
        }

        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        public System.Threading.Tasks.Task eval_j(string entityName, object entity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.RefreshAsync(entityName, entity, cancellationToken);
        }

        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public System.Threading.Tasks.Task eval_so(object entity, LockMode lockMode, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.RefreshAsync(entity, lockMode, cancellationToken);
        }

        /// <summary>
        /// Eagerly get the entity with the given id.
        /// </summary>
        /// <param name="type">Type of the entity</param>
        /// <param name="id">Id of the entity.</param>
        public System.Threading.Tasks.Task<object> eval_sp(Type type, object id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.GetAsync(type.FullName, id, cancellationToken);
        }

        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public System.Threading.Tasks.Task eval_j(string entityName, object entity, LockMode lockMode, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return session.RefreshAsync(entityName, entity, lockMode, cancellationToken);
        }

        /// <summary>
        /// Returns the session implementation behind the stateless session.
        /// </summary>
        public ISessionImplementor eval_ue()
        {
            return session.GetSessionImplementation();
        }

        /// <summary>
        /// Insert a stateless entity.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public object eval_j(object entity)
        {
            return session.Insert(entity);
        }

        /// <summary>
        /// Insert a stateless entity under the given entity name.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        public object eval_l(string entityName, object entity)
        {
            return session.Insert(entityName, entity);
        }
        
        /// <summary>
        /// Update the stateless entity.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public void s9(object entity)
        {
            session.Update(entity);
        }
        
        /// <summary>
        /// Update the stateless entity.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="id">An identifier value.</param>
        public void ta(object entity, object id)
        {
            AssignIdentifier(entity, id);
            session.Update(entity);
        }
        
        /// <summary>
        /// Update the stateless entity under the given entity name.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        public void tb(string entityName, object entity)
        {            
            session.Update(entityName, entity);
        }
        
        /// <summary>
        /// Update the stateless entity under the given entity name.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="id">An identifier value.</param>
        public void tc(string entityName, object entity, object id)
        {
            AssignIdentifier(entityName, entity, id, session.GetSessionImplementation());
            session.Update(entityName, entity);
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public void eval_td(object entity)
        {            
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        public void eval_te(string entityName, object entity)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Delete the stateless entity.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public void tf(object entity)
        {
            session.Delete(entity);
        }
        
        /// <summary>
        /// Delete the stateless entity under the given entity name.
        /// </summary>
        /// <param name="entityName">Name of the type of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        public void tg(string entityName, object entity)
        {
            session.Delete(entityName, entity);
        }
        
        /// <summary>
        /// Create a query based on an HQL query and execute it.
        /// </summary>
        /// <param name="query">An HQL query</param>
        public int th(string query)
        {
            return session.CreateQuery(query).ExecuteUpdate();
        }
        
        /// <summary>
        /// Create a query based on an HQL query and execute it.
        /// </summary>
        /// <param name="query">An HQL query</param>
        /// <param name="value">SetParameter on position 0</param>
        /// <param name="type">Hibernate type to use with the parameter</param>
        public int ti(string query, object value, IType type)
        {
            return session.CreateQuery(query).SetParameter(0, value, type).ExecuteUpdate();
        }
        
        /// <summary>
        /// Create a query based on an HQL query and execute it.
        /// </summary>
        /// <param name="queryString">An HQL query</param>
        /// <param name="values">An array of ordered parameters to be set</param>
        /// <param name="types">An array of Hibernate types that will be used as the parameter types</param>
        public int tj(string queryString, object[] values, IType[] types)
        {
            var query = BuildQuery(queryString, values, types);
            return query.ExecuteUpdate();
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public void tk(object entity, LockMode lockMode)
        {            
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public void tl(string entityName, object entity, LockMode lockMode)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Get the entity with the given id.
        /// </summary>
        /// <param name="type">Type of the entity</param>
        /// <param name="id">Id of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public object t8(Type type, object id, LockMode lockMode)
        {
            return session.Get(type.FullName, id, lockMode);
        }

        /// <summary>
        /// Get the entity with the given id.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="id">Id of the entity.</param>
        public object t9(string entityName, object id) {
            return session.Get(entityName, id);
        }

        /// <summary>
        /// Get the entity with the given id.
        /// </summary>
        /// <param name="id">Id of the entity.</param>
        public T ua<T>(object id)
        {
            return session.Get<T>(id);
        }
        
        /// <summary>
        /// Get the entity with the given id.
        /// </summary>
        /// <param name="id">Id of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public T ub<T>(object id, LockMode lockMode)
        {
            return session.Get<T>(id, lockMode);
        }
		
		/// <summary>
        /// Get the entity with the given id.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="id">Id of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public object k(string entityName, object id, LockMode lockMode) {
            return session.Get(entityName, id, lockMode);
        }
        
        /// <summary>
        /// Return the name of the entity class
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public string eval_uc(object entity)
        {
            return entity.GetType().FullName;
        }
        
        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public void eval_tm(object entity)
        {
            session.Refresh(entity);
        }
        
        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        public void eval_k(string entityName, object entity)
        {
            session.Refresh(entityName, entity);
        }
        
        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public void eval_tn(object entity, LockMode lockMode)
        {
            session.Refresh(entity, lockMode);
        }
        
        /// <summary>
        /// Always returns <see cref="LockMode.None"/>.
        /// </summary>
        /// <param name="entity">An instance of the entity.</param>
        public LockMode eval_to(object entity)
        {
            return LockMode.None;
        }
        
        /// <summary>
        /// Refresh the entity instance state from the database.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="entity">An instance of the entity.</param>
        /// <param name="lockMode">Locking mode for the entity</param>
        public void eval_j(string entityName, object entity, LockMode lockMode)
        {
            session.Refresh(entityName, entity, lockMode);
        }
        
        /// <summary>
        /// Create a QueryOver for the given alias.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="alias">The alias of the root entity.</param>
        public IQueryOver<T, T> eval_t1<T>(string entityName, Expression<Func<T>> alias) where T : class  {
            return session.QueryOver(alias);
        }
        
        /// <summary>
        /// Create a query based on an HQL query.
        /// </summary>
        /// <param name="query">An HQL query</param>
        public IQuery eval_t2(string query)
        {
            return session.CreateQuery(query);
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="collection">A persistent collection.</param>
        /// <param name="queryString">A query string.</param>
        public IQuery eval_t3(object collection, string queryString)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Get a named query.
        /// </summary>
        /// <param name="queryName">The name of the query.</param>
        public IQuery eval_t4(string queryName)
        {
            return session.GetNamedQuery(queryName);
        }
        
        /// <summary>
        /// Create a criteria query for the entity type.
        /// </summary>
        public ICriteria eval_ts<T>() where T : class {
            return session.CreateCriteria<T>();
        }
        
        /// <summary>
        /// Create a criteria query for the entity type with the given alias.
        /// </summary>
        /// <param name="alias">The alias of the root entity.</param>
        public ICriteria eval_tt<T>(string alias) where T : class {
            return session.CreateCriteria<T>(alias);
        }
        
        /// <summary>
        /// Create a criteria query for the given entity type.
        /// </summary>
        /// <param name="type">Type of the entity</param>
        public ICriteria eval_tu(Type type)
        {
            return session.CreateCriteria(type);
        }
        
        /// <summary>
        /// Create a criteria query for the given entity type with the given alias.
        /// </summary>
        /// <param name="type">Type of the entity</param>
        /// <param name="alias">The alias of the root entity.</param>
        public ICriteria eval_tv(Type type, string alias)
        {
            return session.CreateCriteria(type, alias);
        }
        
        /// <summary>
        /// Create a criteria query for the given entity name.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        public ICriteria eval_tw(string entityName)
        {
            return session.CreateCriteria(entityName);
        }
        
        /// <summary>
        /// Create a criteria query for the given entity name with the given alias.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        /// <param name="alias">The alias of the root entity.</param>
        public ICriteria eval_tx(string entityName, string alias)
        {
            return session.CreateCriteria(entityName, alias);
        }
        
        /// <summary>
        /// Create a QueryOver for the entity type.
        /// </summary>
        public IQueryOver<T, T> eval_ty<T>() where T : class {
            return session.QueryOver<T>();
        }
        
        /// <summary>
        /// Create a QueryOver for the given alias.
        /// </summary>
        /// <param name="alias">The alias of the root entity.</param>
        public IQueryOver<T, T> eval_tz<T>(Expression<Func<T>> alias) where T : class
        {
            return session.QueryOver<T>(alias);
        }
        
        /// <summary>
        /// Create a QueryOver for the entity type.
        /// </summary>
        /// <param name="entityName">The name of the entity</param>
        public IQueryOver<T, T> eval_t0<T>(string entityName) where T : class
        {
            return session.QueryOver<T>();
        }

        /// <summary>
        /// Create a query based on a SQL query.
        /// </summary>
        /// <param name="query">A SQL query</param>
        public ISQLQuery eval_t5(string query)
        {
            return session.CreateSQLQuery(query);
        }
        
        /// <summary>
        /// Does nothing.
        /// </summary>
        public void t6()
        {
        }
        
        /// <summary>
        /// Get the entity with the given id.
        /// </summary>
        /// <param name="type">Type of the entity</param>
        /// <param name="id">Id of the entity.</param>
        public object t7(Type type, object id)
        {
            return session.Get(type.FullName, id);
        }
        
        /// <summary>
        /// Begin a transaction.
        /// </summary>
        public ITransaction eval_tp()
        {
            return session.BeginTransaction();
        }
        
        /// <summary>
        /// Begin a transaction with the given isolation level.
        /// </summary>
        /// <param name="isolationLevel">The isolation level of the transaction.</param>
        public ITransaction eval_tq( IsolationLevel isolationLevel )
        {
            return session.BeginTransaction( isolationLevel );
        }
        
        /// <summary>
        /// Join the ambient transaction.
        /// </summary>
        public void eval_tr()
        {
            session.JoinTransaction();
        }
        
        /// <summary>
        /// Create a LINQ query for the entity type.
        /// </summary>
        public IQueryable<T> uf<T>()
        {
            return session.Query<T>();
        }
        
        /// <summary>
        /// Create a LINQ query for the given entity name.
        /// </summary>
        /// <param name="entityName">Name of the entity type</param>
        /// <returns>An IQueryable for use with linq</returns>
        public IQueryable<T> ug<T>(string entityName)
        {
            return session.Query<T>(entityName);
        }
        
        /// <summary>
        /// Always returns <see cref="FlushMode.Always"/>.
        /// </summary>
        public FlushMode eval_uh()
        {
            return FlushMode.Always;
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="flushMode">The flush mode.</param>
        public void eval_ui(FlushMode flushMode)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Always returns <see cref="CacheMode.Ignore"/>.
        /// </summary>
        public CacheMode eval_uj()
        {
            return CacheMode.Ignore;
        }
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="cacheMode">The cache mode.</param>
        public void eval_uk(CacheMode cacheMode)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Get the session factory.
        /// </summary>
        public ISessionFactory eval_ul()
        {
            return session.GetSessionImplementation().Factory;
        }
        
        /// <summary>
        /// Get the underlying database connection.
        /// </summary>
        public DbConnection eval_um()
        {
            return session.Connection;
        }
        
        /// <summary>
        /// Get the current transaction.
        /// </summary>
        public ITransaction eval_ur()
        {
            return session.Transaction;
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        public ISessionStatistics eval_us()
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Whether the session is open.
        /// </summary>
        public bool eval_un()
        {
            return session.IsOpen;
        }
        
        /// <summary>
        /// Whether the session is connected.
        /// </summary>
        public bool eval_uo()
        {
            return session.IsConnected;
        }
        
        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool eval_up()
        {
            return false;
        }
        
        /// <summary>
        /// Not supported by a stateless session.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void eval_uq(bool value)
        {
            throw new NotSupportedException();
        }
        
        void AssignIdentifier(object entity, object id) {
            ISessionImplementor implementor = this.session.GetSessionImplementation();

            AssignIdentifier(null, entity, id, implementor);
        }

        static void AssignIdentifier(string entityName, object entity, object id, ISessionImplementor implementor) {
            //set the id value on the underlying entity
            var persister = implementor.GetEntityPersister(entityName ?? entity.GetType().FullName, entity);
            
            persister.SetIdentifier(entity, id);
        }
        
        object GetIdentifier(string entityName, object entity) {
            return GetIdentifier(entityName, entity, session.GetSessionImplementation());
        }
        
        static object GetIdentifier(string entityName, object entity, ISessionImplementor implementor) {
            //retrieve the id value from the underlying entity
            var persister = implementor.GetEntityPersister(entityName ?? entity.GetType().FullName, entity);

            return persister.GetIdentifier(entity);
        }

    }
}
