using UnityEngine;

namespace UnityThreading
{
    /// <summary>
    /// Reorder when added: Priority tasks are automatically executed first, ensure you know this priority lol.<para/>
    /// Reorder when executed: When tasks are pulled out to be executed, the priority queue will revaluate which ones are
    /// the highest, incase one of them got a higher one after while in queue. This option is better for async work
    /// but worse for performance all around.
    /// </summary>
    public enum TaskSortingSystem
    {
        /// <summary>
        /// NeverReorder skips the priority reordering that the other two values apply, either on
        /// add or on execution.
        /// </summary>
        NeverReorder,
        ReorderWhenAdded,
        ReorderWhenExecuted
    }
}
