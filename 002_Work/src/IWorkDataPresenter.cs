/*
 * Internal contract exposing read-write timer state: a running flag and timer model.
 */
namespace Work
{
    interface IWorkDataPresenter
    {
        bool IsTimerRunning { get; set; }
        WorkTimerModel TimerModel { get; set; }
    }
}
