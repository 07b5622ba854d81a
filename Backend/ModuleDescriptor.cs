/*
 * Describes one loaded module type: its assembly, the assembly's folder, whether it came in as a
 * plug-in, and a list of other descriptors it depends on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Reflection;

internal class ModuleDescriptor
{
	private readonly List<ModuleDescriptor> _dependencies;

	public Type Type { get; }

	public Assembly Assembly { get; }

	public bool IsLoadedAsPlugIn { get; }

	public string AssemblyDirectory { get; }

	/// <summary>
	/// Each read copies the list into a new immutable list, so callers cannot change the
	/// dependencies through it.
	/// </summary>
	public IReadOnlyList<ModuleDescriptor> Dependencies => _dependencies.ToImmutableList();

	public ModuleDescriptor(Type type, bool isLoadedAsPlugIn)
	{
		Type = type;
		Assembly = type.Assembly;
		IsLoadedAsPlugIn = isLoadedAsPlugIn;
		string directory = Path.GetDirectoryName(Assembly.Location);
		AssemblyDirectory = Path.Combine(directory);
		_dependencies = new List<ModuleDescriptor>();
	}

	public void AddDependency(ModuleDescriptor descriptor)
	{
		// Contains compares references, because this class does not override Equals, so adding the
		// same descriptor twice keeps one entry.
		if (!_dependencies.Contains(descriptor))
		{
			_dependencies.Add(descriptor);
		}
	}

	public override string ToString()
	{
		return "[ModuleDescriptor " + Type.FullName + "]";
	}
}
