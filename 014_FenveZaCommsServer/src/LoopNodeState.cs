/*
 * Decides whether to talk to a node after failures. GOOD always allows talking. The first failure
 * moves to FAIL_ONE and the second to FAIL_TWO, each restarting the stopwatch. ShouldTalk then
 * allows one try only after the matching hold-off from ECMPMessageRequestBase.Timeouts() has
 * passed, and restarts the wait. CommsSucceeded returns the state to GOOD.
 */
namespace FenveZa.CommsServer
{
	using System.Diagnostics;

    internal class LoopNodeState
	{
		public enum T_STATE { GOOD, FAIL_ONE, FAIL_TWO };

		private T_STATE mState;
		private Stopwatch mStopwatch = new Stopwatch();

		public bool ShouldTalk
		{
			get
			{
				switch (mState)
				{
					case T_STATE.GOOD: return true;

					case T_STATE.FAIL_ONE:
						if (mStopwatch.ElapsedMilliseconds > ECMPMessageRequestBase.Timeouts().FailOneHoldOffMs) 
						{
							mStopwatch.Reset();
							mStopwatch.Start();
							return true;
						}
						else return false;

					case T_STATE.FAIL_TWO:
						if (mStopwatch.ElapsedMilliseconds > ECMPMessageRequestBase.Timeouts().FailTwoHoldOffMs) 
						{
							mStopwatch.Reset();
							mStopwatch.Start();
							return true;
						}
						else return false;
				}
				return false;
			}
		}

		public void CommsSucceeded()
		{
			mStopwatch.Stop();
			mState = T_STATE.GOOD;
		}
		public void CommsFailed()
		{
			switch (mState)
			{
				case T_STATE.GOOD:
					mStopwatch.Reset();
					mStopwatch.Start();
					mState = T_STATE.FAIL_ONE;
					break;
				case T_STATE.FAIL_ONE:
					mStopwatch.Reset();
					mStopwatch.Start();
					mState = T_STATE.FAIL_TWO;
					break;
				// Further failures leave the current wait running rather than restarting it.
				case T_STATE.FAIL_TWO:
					break;
			}
		}
	}
}
