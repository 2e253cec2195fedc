using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	/// <summary>
	/// Провайдер фоновых задач, в котоpом каждая задача делается в отдельном потоке,
	/// который выбрасывается после выполения.
	/// </summary>
	/// <remarks>Используется для обеспечения работоспособности фоновых задач, если
    /// код задачи требует COM-STA режим потока. В этом случае задача обязательно
    /// выполняется с СОМ-STA-режиме, а ресурсы потока (таблицы памяти) гарантированно
    /// освобождаются при окончании задачи.</remarks>
	internal sealed class ThreadPerTaskScheduler : TaskScheduler
	{
		/// <summary>
		/// Tasks are never held in a queue, so there is nothing to list.
		/// </summary>
		protected override IEnumerable<Task> GetScheduledTasks()
	    {
		    return Enumerable.Empty<Task>();
	    }

		protected override void QueueTask(Task task)
		{
			// Each task gets its own new background COM-STA thread, which ends when the task does.
			// The thread does not keep the process alive.
			var thread = new Thread(() => TryExecuteTask(task)) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
	    {
		    // Inline execution is refused so a task never runs on the calling thread and always
		    // gets its own thread.
		    return false;
	    }
	}
}
