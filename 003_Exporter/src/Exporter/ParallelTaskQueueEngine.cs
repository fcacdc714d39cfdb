/*
 * Runs a task over a list of arguments on several background threads and hands the non-null
 * results to one consumer through a bounded blocking queue. Workers claim argument indexes through
 * a shared counter and block when the queue is full. The last worker to stop marks the queue
 * complete, so PopAtQueue returns false once the queue is drained. A worker exception cancels the
 * shared token and is rethrown by PopAtQueue on the consumer's thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace RebroLinkBimRv
{
	//--------------------------------------------------------------------------------
	// 並列タスクキュー
	// 作業スレッドが引数ごとにタスクを実行し、結果（null は捨てる）を上限のあるキューに入れる。
	// 呼び出し元は PopAtQueue で結果を一つずつ受け取る。シリアルデバッグモードでは
	// ExecuteTaskForSerialDebugMode が呼び出し元のスレッドで次のタスクを実行する。
	public class ParallelTaskQueueEngine<TArg, TItem> where TItem : class
	{
		private int workerCount;
		private BlockingCollection<TItem> queue;
		private CancellationTokenSource cancelTokenSource;
		private bool isSerialDebugMode;
		private List<Thread> workers = new List<Thread>();
		private Func<TArg, object, TItem> task;
		private List<TArg> args;
		private object exTag;
		/// <summary>
		/// Shared next-index counter; starting at -1 makes the first Interlocked.Increment claim
		/// index 0, and each index goes to one worker only.
		/// </summary>
		private int lastIndex = -1;
		/// <summary>
		/// The worker that brings this count to zero completes the queue.
		/// </summary>
		private int runningWorkerCount;
		private Exception taskException;

		public ParallelTaskQueueEngine(int workerCount, int queueSize, CancellationTokenSource cancelTokenSource, bool isSerialDebugMode)
		{
			this.workerCount = workerCount;
			this.queue = new BlockingCollection<TItem>(queueSize);
			this.cancelTokenSource = cancelTokenSource;
			this.isSerialDebugMode = isSerialDebugMode;
		}

		// タスクを開始する（exTag はタスクの第 2 引数になる）
		public void Start(Func<TArg, object, TItem> task, List<TArg> args, object exTag)
		{
			this.task = task;
			this.args = args;
			this.exTag = exTag;
			if (isSerialDebugMode)
			{
				return;
			}
			runningWorkerCount = workerCount;
			for (int i = 0; i < workerCount; i++)
			{
				Thread worker = new Thread(Work);
				worker.IsBackground = true;
				workers.Add(worker);
				worker.Start();
			}
		}

		// シリアルデバッグモードでは次のタスクを実行し、結果がなければ false。並列では何もせず true
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ExecuteTaskForSerialDebugMode()
		{
			if (!isSerialDebugMode)
			{
				return true;
			}
			// In serial mode nothing else drains the bounded queue, so the caller must pop each
			// item after this adds it.
			TItem item = task(args[++lastIndex], exTag);
			if (item == null)
			{
				return false;
			}
			queue.Add(item);
			return true;
		}

		// 次の結果を待って受け取る。すべて受け取ったら false、取り消されたら isAbort が true
		[return: MarshalAs(UnmanagedType.U1)]
		public bool PopAtQueue(ref TItem item, ref bool isAbort)
		{
			try
			{
				if (queue.TryTake(out item, Timeout.Infinite, cancelTokenSource.Token))
				{
					return true;
				}
			}
			catch (OperationCanceledException)
			{
				// isAbort is only ever set to true here, so the caller must start it as false.
				isAbort = true;
			}
			if (taskException != null)
			{
				throw new InvalidOperationException(taskException.Message, taskException);
			}
			return false;
		}

		// 取り消して作業スレッドの終了を待ち、受け取られなかった結果を解放する
		public void Cancel()
		{
			cancelTokenSource.Cancel();
			WaitComplete();
			TItem item;
			while (queue.TryTake(out item))
			{
				(item as IDisposable)?.Dispose();
			}
		}

		// 作業スレッドの終了を待つ
		public void WaitComplete()
		{
			foreach (Thread worker in workers)
			{
				worker.Join();
			}
		}

		private void Work()
		{
			try
			{
				int index;
				// Cancellation is checked before each new index, so after a cancel a worker
				// finishes its current task but starts no more.
				while (!cancelTokenSource.IsCancellationRequested && (index = Interlocked.Increment(ref lastIndex)) < args.Count)
				{
					TItem item = task(args[index], exTag);
					if (item == null)
					{
						continue;
					}
					try
					{
						// Blocks while the queue is full; if a cancel comes meanwhile, the item is
						// disposed because no consumer will take it.
						queue.Add(item, cancelTokenSource.Token);
					}
					catch (OperationCanceledException)
					{
						(item as IDisposable)?.Dispose();
					}
				}
			}
			catch (Exception e)
			{
				// 呼び出し元で PopAtQueue から投げる
				taskException = e;
				// Cancelling wakes a consumer blocked in TryTake and stops the other workers from
				// claiming more arguments.
				cancelTokenSource.Cancel();
			}
			finally
			{
				if (Interlocked.Decrement(ref runningWorkerCount) == 0)
				{
					queue.CompleteAdding();
				}
			}
		}
	}
}
