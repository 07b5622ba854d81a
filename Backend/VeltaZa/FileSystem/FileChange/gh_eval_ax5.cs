/*
 * Keeps, for each owner Id, an array of change handlers that can be added, removed through a
 * returned IDisposable, and invoked together. Adding and removing never edit a stored array in
 * place. Each builds a new array and retries a conditional replace against the array it just read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VeltaZa.FileSystem.FileChange
{
    internal class FileSystemObjectChangeListeners
    {
        private readonly gh_eval_abn<string, Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>[]> objectsChanged = new gh_eval_abn<string, Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>[]>();

        public IDisposable ObjectsChanged(gh_eval_axl owner, Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource> handler)
        {
            // The first handler for an Id is stored as a one-element array; if that fails, the
            // loop appends to the current array until the replace succeeds.
            if (!objectsChanged.eval_b(owner.Id, new[] { handler }))
            {
                string path = owner.Id;
                while (objectsChanged.eval_b(path, out Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>[] handlers))
                {
                    if (objectsChanged.eval_b(path, new List<Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>>(handlers) { handler }.ToArray(), handlers))
                    {
                        break;
                    }
                }
            }

            // If the Id has no entry, the removal loop ends at once; removing the last handler
            // leaves an empty array under the Id.
            return new gh_eval_vw(() =>
            {
                string path = owner.Id;
                while (objectsChanged.eval_b(path, out Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>[] handlers))
                {
                    if (objectsChanged.eval_b(path, RemoveHandler(handlers, handler), handlers))
                    {
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// List.Remove drops only the first equal delegate, so a handler registered twice needs two
        /// disposals.
        /// </summary>
        private static Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>[] RemoveHandler(Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>[] source, Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource> value)
        {
            List<Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>> handlers;
            (handlers = new List<Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>>(source)).Remove(value);
            return handlers.ToArray();
        }

        public void RaiseObjectsChanged(gh_eval_axl owner, List<gh_eval_a4y> changes, TaskCompletionSource source = null)
        {
            if (objectsChanged.eval_b(owner.Id, out Action<gh_eval_axl, List<gh_eval_a4y>, TaskCompletionSource>[] array))
            {
                for (int i = 0; i < array.Length; i++)
                {
                    array[i](owner, changes, source);
                }

                return;
            }

            // With no entry for the Id, a supplied source is canceled, so a task awaiting it ends
            // as canceled.
            if (source != null)
            {
                source.SetCanceled();
            }
        }
    }
}
