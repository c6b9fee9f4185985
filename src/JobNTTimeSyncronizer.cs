/// <summary>
/// Tracks how far the game clock had already run past a job's start time and spends that lag across
/// the following updates, so the job can catch up with the clock.
/// </summary>
public class JobNTTimeSyncronizer {

    //: NT-time from job-execution.
    public long NTTimeInit;

    //: Comp. time-overflow.
    public long Overflow;

    //: Init.
    public void Init(long ntTimeInit) {
        NTTimeInit = ntTimeInit;
        // The overflow is the time between the job's start and the current game time. For example,
        // a start at 100 with game time at 130 gives an overflow of 30.
        Overflow = NTTimeManager.NTTimeGame - NTTimeInit;
    }

    /// <summary>
    /// Time-formula for compensator indicating best compensation.
    /// </summary>
    public long CompensateTime() {
        long compensateTime = (long)(NTSettings.NPCJOB_COMPENSATOR_TIME * NTTimeManager.DELTA);
        return CompensateTime(compensateTime);
    }

    /// <summary>
    /// Compensation logic.
    /// </summary>
    /// <param name="time"></param>
    /// <returns>New compensation time</returns>
    public long CompensateTime(long time) {

        this.Overflow -= time;

        //: Use overflow time and reset overflow.
        if (this.Overflow <= 0) {
            time += this.Overflow;
            this.Overflow = 0;
        }

        return time;
    }

    //: Calculate overflow time with given time.
    public long CTime(long time) {
        long o = this.Overflow;
        o -= time;

        if(o <= 0) {
            time += o;
            o = 0;
        }
        return time;
    }

    //: Save NTTimeSynchronizer.
    public SaveJobNTTimeSynchronizer Save() {
        return new SaveJobNTTimeSynchronizer() {
            NTTimeInit = NTTimeInit,
            Overflow = Overflow
        };
    }

    //: Load NTTimeSynchronizer.
    public void Load(SaveJobNTTimeSynchronizer save) {
        NTTimeInit = save.NTTimeInit;
        Overflow = save.Overflow;
    }
}
