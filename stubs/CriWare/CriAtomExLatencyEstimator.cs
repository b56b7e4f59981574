// Stand-in for CRI ADX2's CriAtomExLatencyEstimator (middleware not available here): the stand-in has no output device,
// so there is no output delay to measure: the estimate is done at once with 0 ms.
public static class CriAtomExLatencyEstimator
{
    public enum Status { Stop, Processing, Done, Error }

    public struct EstimatorInfo
    {
        public Status status;
        public uint estimated_latency;
    }

    private static EstimatorInfo info;

    public static void InitializeModule()
    {
        info.status = Status.Done;
        info.estimated_latency = 0;
    }

    public static void FinalizeModule()
    {
        info.status = Status.Stop;
        info.estimated_latency = 0;
    }

    public static EstimatorInfo GetCurrentInfo()
    {
        return info;
    }
}
