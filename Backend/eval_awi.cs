/*
 * Turns one file-system change record into an action object, or null when no action applies, based
 * on the file's current state on disk and a loaded object resolved from the change and the given
 * list. The switch dispatches on change type. Created changes, and modified or renamed changes
 * that have no loaded object, go through a shared local helper that builds a creation action and
 * registers any newly produced object through aom.i. An unrecognised change type throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Priravio.Diagnostics;

internal partial class gh_eval_awi : IDisposable
{
    internal async Task<gh_eval_a3o?> ToChangeAction(gh_eval_a3x change, List<gh_eval_awk> loadedObjects)
    {
        FileSystemInfo? fileInfo = gh_eval_oe.eval_b(change.Path);
        gh_eval_awk? fileObject = await eval_a(change, loadedObjects);
        gh_eval_axl location = aof.eval_a(change.Path, false);

        switch (change.ChangeType)
        {
            case gh_eval_a4j.Created:
                return ToCreatedAction();

            case gh_eval_a4j.Deleted:
                return gh_eval_a3o.eval_a(change.Id, location, change.Path, change, fileObject);

            case gh_eval_a4j.Modified:
                // A modified path that is missing on disk is handled the same way as a deletion.
                if (fileInfo == null || !fileInfo.Exists)
                {
                    return gh_eval_a3o.eval_a(change.Id, location, change.Path, change, fileObject);
                }

                if (fileObject == null)
                {
                    return ToCreatedAction();
                }

                // A loaded object whose path differs from the file's full name yields no action.
                if (fileObject.Path != fileInfo.FullName)
                {
                    return null;
                }

                return gh_eval_a3o.eval_a(change.Id, location, fileObject, fileInfo, change);

            case gh_eval_a4j.Renamed:
                Assertion.Assert(change.NewPath != null);
                FileSystemInfo? newFileInfo = gh_eval_oe.eval_b(change.NewPath);
                // A rename whose target is missing yields no action.
                if (newFileInfo == null || !newFileInfo.Exists)
                {
                    return null;
                }

                if (fileObject == null)
                {
                    // The local helper captures fileInfo and location, so they are reassigned to
                    // the new path before the call and the creation targets the renamed file.
                    fileInfo = newFileInfo;
                    location = aof.eval_a(change.NewPath, false);
                    return ToCreatedAction();
                }

                gh_eval_ayf rename = aof.eval_a(change.Path, change.NewPath);
                return gh_eval_a3o.eval_a(change.Id, location, rename, change.Path, fileObject, change.NewPath, newFileInfo, change);

            default:
                throw new ArgumentOutOfRangeException();
        }

        gh_eval_a3o? ToCreatedAction()
        {
            if (fileInfo == null || !fileInfo.Exists)
            {
                return null;
            }

            if (fileObject == null)
            {
                gh_eval_a3o action = gh_eval_a3o.eval_a(change.Id, location, fileInfo, aod, change);
                // The object produced by the new action replaces the null capture and is
                // registered.
                fileObject = action.eval_o();
                Assertion.Assert(fileObject != null);
                aom.i(fileObject);
                return action;
            }

            // An existing loaded object gets a creation action only when its Version is 0.
            if (fileObject.Version != 0)
            {
                return null;
            }

            if (fileObject.Path != fileInfo.FullName)
            {
                return null;
            }

            return gh_eval_a3o.eval_a(change.Id, location, fileInfo, fileObject, change);
        }
    }
}
