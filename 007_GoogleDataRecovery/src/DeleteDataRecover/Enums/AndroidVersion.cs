/*
 * Names three Android release groups, valued 0 to 2 in declaration order.
 */
namespace DeleteDataRecover.Enums
{
    public enum AndroidVersion
    {
        Android10,
        Android11_12,
        Android13,
    }
}
