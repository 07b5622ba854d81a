/*
 * Bet pairs a host, a log and an owner with a settable handled flag, and its static helpers
 * forward to Own's static methods for the owner's state and cancellation token. Betfull is an
 * abstract base that holds a task's id, dependencies, type, owner and either a delegate or a
 * starting Task. Its constructors all chain to the four-argument one. Basics chooses whether to
 * hand back that Task or to abort the owner first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa
{
	internal class Bet
	{
		private readonly BetHost host;
		private readonly Own owner;
		private readonly BetLog log;
		private bool handled;

		public BetHost Host
		{
			get
			{
				return host;
			}
		}

		public Own Owner
		{
			get
			{
				return owner;
			}
		}

		public BetLog Log
		{
			get
			{
				return log;
			}
		}

		public bool Handled
		{
			get
			{
				return handled;
			}
			set
			{
				handled = value;
			}
		}

		public Bet(BetHost host, BetLog log, Own owner)
		{
			this.host = host;
			this.log = log;
			this.owner = owner;
		}

		/// <summary>
		/// Callers can get the owner's state, token or owner object from a Bet without reading its
		/// properties themselves.
		/// </summary>
		public static OwnState GetOwnState(Bet bet)
		{
			return Own.GetState(bet.Owner);
		}

		public static CancellationToken GetCancellationToken(Bet bet)
		{
			return Own.GetCancellationToken(bet.Owner);
		}

		public static Own GetOwner(Bet bet)
		{
			return bet.Owner;
		}
	}

	internal abstract class Betfull : BetBase
	{
		private readonly IBetfull[] dependencies;
		private readonly IBetfull task;
		private readonly Delegate delegates;
		private Task basic;
		private readonly Type type;
		private readonly ShowOwn showOwn;
		private readonly Own owner;
		private TaskStatus betState;
		public readonly string BetId;
		internal int count;
		public bool evaluate;

		public abstract Task Running { get; }

		public IBetfull[] Dependencies
		{
			get
			{
				return dependencies;
			}
		}

		public IBetfull BetTask
		{
			get
			{
				return task;
			}
		}

		public Delegate Delegates
		{
			get
			{
				return delegates;
			}
		}

		public Task Basic
		{
			get
			{
				return basic;
			}
			protected set
			{
				basic = value;
			}
		}

		public Type BetType
		{
			get
			{
				return type;
			}
		}

		public ShowOwn Show
		{
			get
			{
				return showOwn;
			}
		}

		public Own Owner
		{
			get
			{
				return owner;
			}
		}

		public TaskStatus BetState
		{
			get
			{
				return betState;
			}
			internal set
			{
				betState = value;
			}
		}

		public bool Evaluate
		{
			get
			{
				return evaluate;
			}
		}

		/// <summary>
		/// The delegate overload leaves Basic unset, so Basics returns null unless a derived class
		/// assigns it.
		/// </summary>
		public Betfull(IBetfull task, Type type, Delegate del, Own owner, IBetfull[] dependencies) : this(task, type, owner, dependencies)
		{
			delegates = del;
		}

		public Betfull(IBetfull task, Type type, Task basic, Own owner, IBetfull[] dependencies) : this(task, type, owner, dependencies)
		{
			Basic = basic;
			// Only the Task-based overload stamps AddOwn with the current UTC time.
			this.Owner.AddOwn = new DateTime?(DateTime.UtcNow);
		}

		public Betfull(IBetfull task, Type type, Own owner, IBetfull[] dependencies)
		{
			// A null task fails here, before the owner check below.
			BetId = task.TaskId;
			this.task = task;
			this.owner = owner ?? throw new ArgumentNullException("owner");
			this.showOwn = Owner.ShowOwnd();
			this.type = type;
			this.dependencies = dependencies;
		}

		public virtual Task Basics()
		{
			// When the owner is done, state becomes RanToCompletion and Basic is returned whatever
			// its own status.
			if (Owner.IsDone())
			{
				BetState = TaskStatus.RanToCompletion;
				return Basic;
			}
			if (Basic != null)
			{
				if (Basic.IsCompleted)
				{
					return Basic;
				}
				if (Basic.IsCanceled)
				{
					return Basic;
				}
				if (Basic.IsFaulted)
				{
					return Basic;
				}
			}
			// Reached when Basic is null or not yet finished. The owner is aborted, the state is
			// set to Canceled and the end time is stamped, yet the same Basic is still returned.
			Owner.Abort();
			BetState = TaskStatus.Canceled;
			Owner.EndOwn = new DateTime?(DateTime.UtcNow);
			return Basic;
		}
	}
}
