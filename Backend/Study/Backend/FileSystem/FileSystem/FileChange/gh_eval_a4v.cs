/*
 * Publishes a batch of file change items. Each item whose file object is older than its change and
 * passes CanApply contributes its own change and its unfinished effects, which Collect splits into
 * events and grouped object changes. All events are then published together, followed by each
 * group in turn. Errors from applying a single change are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics;
using Study.Backend.FileSystem.Contracts;

namespace Study.Backend.FileSystem.FileSystem.FileChange;

internal partial class FileChangePublisher : IDisposable
{
	public async Task BatchPublishAsync(IList<FileChangeItem> items, FileChangeContext context, PublishTarget target)
	{
		if (_logger.IsEnabled(LogLevel.Debug))
			_logger.LogDebug("BatchPublishAsync begin {Item} Count: {Count}", items[0].Describe(), items.Count);

		var events = new List<FileChangeEvent>(items.Count);
		var groups = new List<(EventGroupKey, List<ObjectChange<FileObject, ChangeKind>>)>(items.Count);

		for (var i = 0; i < items.Count; i++)
		{
			var item = items[i];
			var fileObject = item.GetFileObject();

			if (fileObject != null)
			{
				// A stored version of 5 against a change version of 5 counts as already applied,
				// so the item is skipped.
				if (fileObject.Version >= item.GetChange().FileVersion)
					continue;

				Assertion.Assert(context.Contains(fileObject));

				if (!CanApply(fileObject, item.GetChange()))
				{
					item.GetChange().MarkIgnored(null);
					continue;
				}
			}

			// Once an effect id has been processed, the item's own change is not collected again;
			// only its remaining effects are.
			if (!item.GetChange().EffectProcessedLastId.HasValue)
				Collect(new PendingChange(item, null, null), events, groups);

			var effectCount = item.GetEffectCount();
			if (effectCount <= 0 || item.GetChange().EffectStatus == FileEffectStatus.Finished)
				continue;

			await foreach (var pending in EnumerateEffectsAsync(context, item, item.GetChange(), effectCount, new ValueHolder<bool>(false)))
				Collect(pending, events, groups);
		}

		if (events.Count > 0)
			await PublishEventsAsync(context, events);

		// Groups go out only after all events have been published, in the order Collect added
		// them.
		for (var i = 0; i < groups.Count; i++)
			await PublishGroupAsync(context, target, groups[i].Item1, groups[i].Item2);

		if (_logger.IsEnabled(LogLevel.Debug))
			_logger.LogDebug("BatchPublishAsync end {Item} Count: {Count}", items[0].Describe(), items.Count);
	}

	private async Task HandleChangeAsync(ObjectChange<FileObject, ChangeKind> change, ChangeApplyContext applyContext)
	{
		try
		{
			await ApplyChangeAsync(change, applyContext);
		}
		catch (Exception ex)
		{
			var item = change.Source.Resolve().Item;
			var record = item.GetChange();
			// Uses the file object's path when there is one, otherwise the path on the change
			// record.
			_logger.LogError(ex, "Error handle change {ChangeType}, {Path}", record.ChangeType, item.GetFileObject()?.Path ?? record.Path);
		}
	}
}
