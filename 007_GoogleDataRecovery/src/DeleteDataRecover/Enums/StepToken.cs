/*
 * Single-member token enum; its only value, Step, is 0.
 */
namespace DeleteDataRecover.Enums
{
    public enum StepToken
    {
        Step
    }
}
