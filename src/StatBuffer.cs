/*
 * Bundles four int counters, two flags and an int array that starts null.
 */
namespace JustInbox
{
public class StatBuffer
{
    public int bTotDownloads;
    public int bTotDelItems;
    public int bTotDelMan;
    public int bTotDelAuto;
    public int[] bFoeHits;
    public bool bAutoDelete;
    public bool bFriendSound;
}
}
