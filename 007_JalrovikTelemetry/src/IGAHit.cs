/*
 * Shared shape of a hit: type prefix, encoded fields, queued milliseconds.
 */
namespace Jalrovik.Telemetry
{
    internal interface IGAHit
    {
        string PayloadType { get; }
        string PayloadMain { get; }
        int? QueueTime { get; }
    }
}
