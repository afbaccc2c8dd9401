/*
 * Codes fall in groups that start at 1, 17, 33 and 67. Unassigned members count up from the
 * previous one, so ResumeReliability is 4 and UnableToMeetReliability is 20.
 */
namespace STCServLib
{
    public enum StreamQoSException_t
    {
        ResumeThroughput = 1,
        ResumeLatency,
        ResumeIsochronousRate,
        ResumeReliability,
        UnableToMeetThroughput = 17,
        UnableToMeetLatency,
        UnableToMeetIsochronousRate,
        UnableToMeetReliability,
        TransientThroughputThreshold = 33,
        TransientLatencyThreshold,
        StreamOvershotPeak = 67
    }
}
