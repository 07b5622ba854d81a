/*
 * Answers whether a scan-state record exists by asking the repository how many records carry the
 * item's Id.
 */
using System.Runtime.CompilerServices;

namespace VeltaZa.Backend.FileSystem;

internal class FileSystemChangeScanStateRecordProvider
{
    private readonly IFileSystemChangeScanStateRecordRepository _repository;

    private static readonly ValueTask<bool> TrueValueTask = ValueTask.FromResult(true);
    private static readonly ValueTask<bool> FalseValueTask = ValueTask.FromResult(false);

    public FileSystemChangeScanStateRecordProvider(IFileSystemChangeScanStateRecordRepository repository)
    {
        _repository = repository;
    }

    public bool Exist(IHasStringId item)
    {
        var n = _repository.CountById(item.Id);
        // The repository count goes to NumericExtensions.IsNotNullOrZero, and that result is
        // returned unchanged.
        return NumericExtensions.IsNotNullOrZero(n);
    }
}
