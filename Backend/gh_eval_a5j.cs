/*
 * Turns a path, a file system item or an existing gh_eval_oo entry into an entry and hands it to
 * the injected gh_eval_av2 service, along with a gh_eval_av9 built from the current mode and
 * option. Async overloads go to the service's eval_a, and sync overloads go to its a with an
 * optional label. Mode and option are read each time a call is made, so SetMode and SetOption only
 * affect later calls.
 */
using System;
using System.IO;
using System.Threading.Tasks;

internal class FileEntryProcessor
{
	private readonly gh_eval_av2 _service;

	[NonSerialized]
	private string _tag;

	private gh_eval_jb _mode = gh_eval_jb.eval_e;

	private gh_eval_hm _option = gh_eval_hm.eval_m;

	public FileEntryProcessor(gh_eval_av2 service)
	{
		_service = service;
	}

	public void SetMode(gh_eval_jb mode)
	{
		_mode = mode;
	}

	public void SetOption(gh_eval_hm option)
	{
		_option = option;
	}

	public Task<gh_eval_hp<gh_eval_oo>> ProcessAsync(string path)
	{
		// A null result from gh_eval_oe.eval_b stops the call with a FileNotFoundException naming
		// the path.
		return ProcessAsync(gh_eval_oe.eval_b(path) ?? throw new FileNotFoundException(path));
	}

	public Task<gh_eval_hp<gh_eval_oo>> ProcessAsync(FileSystemInfo fileSystemInfo)
	{
		gh_eval_oo entry = gh_eval_awt.eval_b(fileSystemInfo);
		return ProcessAsync(entry);
	}

	public async Task<gh_eval_hp<gh_eval_oo>> ProcessAsync(gh_eval_oo entry)
	{
		return await _service.eval_a<gh_eval_oo>(entry, CreateOptions(entry));
	}

	private gh_eval_av9 CreateOptions(gh_eval_oo entry)
	{
		return new gh_eval_av9(_mode, _option, entry, null, null, null);
	}

	public gh_eval_hp<gh_eval_oo> Process(string path, string label = null)
	{
		return Process(gh_eval_oe.eval_b(path) ?? throw new FileNotFoundException(path), label);
	}

	public gh_eval_hp<gh_eval_oo> Process(FileSystemInfo fileSystemInfo, string label = null)
	{
		gh_eval_oo entry = gh_eval_awt.eval_b(fileSystemInfo);
		return Process(entry, label);
	}

	public gh_eval_hp<gh_eval_oo> Process(gh_eval_oo entry, string label = null)
	{
		return _service.a<gh_eval_oo>(entry, CreateOptions(entry), label);
	}
}
