using UnityEngine;

/// <summary>
/// Reacts to three configured animations. The bucket animation activates the wash bucket once and
/// makes the shower's Rottweiler prime animation match its use animation. The cloth animation shows
/// the cloth. The end animation replaces Olga's shower animations.
/// </summary>
public class WashbucketBehavior : ActorBehavior {
    public GameObject Washbucket, Cloth;
    public TrickItem Shower;
    public Item Bucket;
    public AnimationState BucketAnimation, ClothAnimation, EndAnimation;
    public bool BucketAux;

    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        if (currentAnimation == BucketAnimation.ToString())
        {
            // Enabled serves as a one-shot guard, since the bucket branch disables the component
            // on its first run.
            if (this.enabled)
            {
                this.enabled = false;
                Washbucket.SetActive(true);
                Shower.RottweilerPrimeAnimation = Shower.RottweilerUseAnimation;
            }
        }
        else if (currentAnimation == ClothAnimation.ToString())
        {
            Cloth.SetActive(true);
        }
        else if (currentAnimation == EndAnimation.ToString())
        {
            Shower.OlgaUseAnimation = new AnimationState[] { AnimationState.OlgaShipShowerEnter, AnimationState.OlgaShipShowerIdle };
        }
    }
}
