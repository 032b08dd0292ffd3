// Stand-in for the macOS bindings (the main run loop): plain, no renderer; a queue of work run on the thread that entered NSApplication.Main.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
	/// <summary>
	/// The main thread's loop: work queued from any thread runs in order on the thread that runs
	/// <see cref="Run"/>, until <see cref="Stop"/>.
	/// </summary>
	internal static class MainLoop
	{
		static BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static volatile Thread thread;
		static volatile bool stopped;

		internal static bool IsMainThread => Thread.CurrentThread == thread;

		/// <summary>Makes the calling thread the main thread and gives it a fresh queue.</summary>
		internal static void Begin()
		{
			thread = Thread.CurrentThread;
			stopped = false;
			if (queue.IsAddingCompleted)
				queue = new BlockingCollection<Action>();
			// As on the real main thread, an await there continues on the main loop.
			SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
		}

		sealed class MainLoopContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => MainLoop.Send(() => d(state));
			public override SynchronizationContext CreateCopy() => this;
		}

		/// <summary>Runs queued work until Stop; an exception in the work ends the loop and goes to the caller.</summary>
		internal static void Run()
		{
			var q = queue;
			try
			{
				foreach (var work in q.GetConsumingEnumerable())
				{
					if (stopped)
						break;
					work();
				}
			}
			finally
			{
				thread = null;
			}
		}

		/// <summary>Ends the loop; work still queued is dropped, as when the process ends.</summary>
		internal static void Stop()
		{
			stopped = true;
			queue.CompleteAdding();
		}

		/// <summary>
		/// Runs queued work on the calling thread until <paramref name="done"/> says so (a modal
		/// session); the calling thread is the main thread meanwhile.
		/// </summary>
		internal static void RunUntil(Func<bool> done)
		{
			var outer = thread;
			thread = Thread.CurrentThread;
			try
			{
				while (!done() && !stopped)
					if (queue.TryTake(out var work, 50))
						work();
			}
			finally
			{
				thread = outer;
			}
		}

		internal static void Post(Action work)
		{
			try { queue.Add(work); }
			catch (InvalidOperationException) { } // the loop has ended: like a stopped run loop, the work is dropped
		}

		/// <summary>Runs the work on the main thread and waits for it; inline on the main thread or when no loop runs.</summary>
		internal static void Send(Action work)
		{
			if (thread == null || IsMainThread)
			{
				work();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() => { try { work(); } catch (Exception e) { error = e; } finally { done.Set(); } });
				while (!done.Wait(50))
					if (thread == null) return; // the loop ended before the work ran
			}
			if (error != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw(); // with the work's own stack
		}
	}
}
