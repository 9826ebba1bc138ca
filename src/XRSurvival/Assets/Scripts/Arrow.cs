// A projectile shot from a bow, held in the hand before it is shot.
public class Arrow : Projectile
{
    // The attachment that holds the arrow an enemy archer shoots.
    public const string kAttachmentID = "Arrow";

    public bool canBeGrabbed = true;
    public bool isBeingHeld;
}
