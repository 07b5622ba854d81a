/*
 * NHibernate repository for setting items that narrows its work to one module and feature group
 * through a where filter.
 */
using NHibernate;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Priravio.Data.NHibernate;
using NHDataAccessBehavior = Priravio.Data.NHibernate.DataAccessBehavior;

namespace Priravio.Module.Settings.NHibernate
{
	internal class SettingsRepository : RepositoryBase<SettingItemEntity>, ISettingsRepository
    {
        public SettingsRepository(ISessionFactory sessionFactory, NHDataAccessBehavior nhDataAccessBehavior) : base(sessionFactory, nhDataAccessBehavior)
        {
        }
        /// <summary>
        /// Replaces a group's settings: filter to the group, delete the matching rows, give each
        /// surviving item a new GUID id, then pass them to ApplyExcludingAsync.
        /// </summary>
        public async Task DeleteByAsync(SettingGroup group, IList<SettingItemEntity> aliveSettings)
        {
            Apply(group);
            await DeleteAsync();
            foreach(var item in aliveSettings)
            {
                // Each item gets a new id, so none keeps the id of a row the delete just removed.
                item.Id = Guid.NewGuid().ToString();
            }
            await base.ApplyExcludingAsync(aliveSettings);
        }

        private void Apply(SettingGroup group)
        {
            // Both Module and Feature must equal the given group's values for a row to match.
            this.ApplyWhere(x =>
                x.Group.Module == group.Module &&
                x.Group.Feature == group.Feature
            );
        }

        /// <summary>
        /// Only applies the group filter; no id is produced, and the returned task is already
        /// complete.
        /// </summary>
        public Task GenerateId(SettingGroup group)
        {
            Apply(group);
            return Task.CompletedTask;
        }
    }
}
