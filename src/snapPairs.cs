/*
 * Lists the four head and tail pairings between two ends.
 */
using CommonTypesParms;
namespace CaptureGroupManager
{
    public enum snapPairs
    {
        head2head,
        head2tail,
        tail2head,
        tail2tail
    }
}
