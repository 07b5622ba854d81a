/*
 * A serializable extract command that pairs the base class's operation context with a target, a
 * conflict policy, an overwrite flag and extract options. Target, policy and flag can be changed
 * after construction, while the options are readonly.
 */
using System;
using Priravio.Core;

namespace VeltaZa.Backend.FileSystem.Services
{
	[Serializable]
	internal class ArchiveExtractCommand : ArchiveExtractCommandBase
	{
		private ExtractTarget _target;

		private ExtractConflictPolicy _conflictPolicy;

		private bool _overwrite;

		private readonly ExtractOptions _options;

		[NonSerialized]
		private string _description;

		/// <summary>
		/// Values are stored as given, without checks; the class itself does not reconcile
		/// Overwrite with ConflictPolicy.
		/// </summary>
		public ArchiveExtractCommand(ArchiveOperationContext context, ExtractTarget target, ExtractConflictPolicy conflictPolicy, bool overwrite, ExtractOptions options) : base(context)
		{
			Target = target;
			ConflictPolicy = conflictPolicy;
			Overwrite = overwrite;
			_options = options;
		}

		public ExtractTarget Target
		{
			get { return _target; }
			set { _target = value; }
		}

		public ExtractConflictPolicy ConflictPolicy
		{
			get { return _conflictPolicy; }
			set { _conflictPolicy = value; }
		}

		public bool Overwrite
		{
			get { return _overwrite; }
			set { _overwrite = value; }
		}

		public ExtractOptions Options
		{
			get { return _options; }
		}
	}
}
