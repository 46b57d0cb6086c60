/*
 * Enumerates two work kinds: timer tracking and scanning.
 */
namespace Work.Models
{
    public enum WorkTypeEnum
    {
        TIMETRACKER,
        SCAN,
    }
}
