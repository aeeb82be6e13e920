/*
 * Coordinates the dog basket, turban shop, cricket bat and Fifi props with the actor's animations.
 * Most steps take two calls: a trigger animation sets a flag, and the flag blocks near the top of
 * PlayAnimation act on it when the next animation starts. The dog basket moves through several
 * such stages, from the tickle to Fifi being taken or put back. The turban-shop priming of Fifi
 * waits for frame 12 in OnAdvanceFrame.
 */
using UnityEngine;

public class Level210Behavior : ActorBehavior 
{
	bool FifiPrimeAux = false;
		
	public Item Elephant;
	
	public Item CricketBat;
	
	public Item FifiElephant;
	
	public Item TurbanShop;
	
	public TrickItem DogBasket;
	
	public Item FifiTurban;
	
	string CurrentAnim;
	
	bool CricketAux = false;
	
	bool DogBasketAux = false;

	bool DogBasketAux1 = false;
	
	bool BasketGotTricked = false;
	
	bool angryColapse = false;
	bool putDog = false;
	
	bool LinkedTrickDog = false;
	
	bool DontTrick = false;
	
	bool PutDogNormal = false;
	
	bool ShowFifi = false;
	
	bool TurbanShopAux = false;

	bool FifiElephantAux = false;
	
	bool FixAux = false;
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;		
		
		// This applies only while the Rottweiler's current action targets the turban shop. Putting
		// Fifi down on the left schedules her priming, and taking her back hides her at once.
		if(GameInfo.Instance.Rottweiler.ActionManager.CurrentAction != null && GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item && GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item == TurbanShop)
		{
			if(currentAnimation == AnimationState.FifiPutLeft.ToString())
			{
				FifiPrimeAux = true;
			}
			else if(currentAnimation == AnimationState.FifiTakeLeft.ToString())
			{
				FifiTurban.SetObjectHidden(true);
			}
		}
		
		if(DogBasketAux1)
		{
			DogBasketAux1 = false;
			DogBasket.SetPrimed(true);
			DogBasket.SetObjectHidden(false);
			DogBasket.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleTricked);
		}
		
		if(angryColapse)
		{
			angryColapse = false;
			DogBasket.SetObjectHidden(false);
		}
		
		// Runs after the angryColapse block, so the angryColapse flag it sets shows the basket
		// again one animation later.
		if(DogBasketAux)
		{
			DogBasketAux = false;
			DogBasket.SetObjectHidden(false);
			DogBasket.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleTricked);
			angryColapse = true;
		}
		
		if (TurbanShopAux)
		{
			TurbanShopAux = false;
			TurbanShop.SetObjectHidden(false);
		}
		
		// While LinkedTrickDog is set, every animation keeps the basket visible. Only a
		// FifiTakeRight after a tricked tickle clears it.
		if(LinkedTrickDog)
		{
			DogBasket.SetObjectHidden(false);
		}
		
		if(PutDogNormal)
		{
			PutDogNormal = false;
		}
		
		if(ShowFifi)
		{
			ShowFifi = false;
			
			DogBasket.SetObjectHidden(false);
			DogBasket.SetPrimed(true);
		}
		
		if(FixAux)
		{
			FixAux = false;
			FifiElephant.SetObjectHidden(true);
		}
		
		if(currentAnimation == AnimationState.Stand_Right.ToString() && Elephant.Tricked && CricketBat.Tricked)
		{
			CricketAux = true;
			CricketBat.SetObjectHidden(true);
			CricketBat.GetComponent<Collider>().enabled = false;
		}
		
		if(currentAnimation == AnimationState.RottTickle.ToString() && DogBasket.Tricked)
		{
			DogBasket.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemExtra1);
			DogBasketAux = true;
			BasketGotTricked = true;
		}
		
		if(currentAnimation == AnimationState.FifiTakeRight.ToString() && BasketGotTricked)
		{
			BasketGotTricked = false;
			DogBasket.SetPrimed(false);
			DogBasket.SetObjectHidden(false);
			
			// DontTrick is set by PoolFallEmpty while the basket is tricked and is not cleared in
			// this class. After that, such takes hide the basket instead of tricking it.
			if(!DontTrick)
			{
				DogBasket.Tricked = true;
				DogBasket.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemExtra2);
			}
			else
			{
				DogBasket.SetObjectHidden(true);
				PutDogNormal = true;
			}
			
			if(LinkedTrickDog)
			{
					LinkedTrickDog = false;
			}
		}
		
		
		// Both branches read the Rottweiler's action at its active index and match the item's
		// object name against DogBasketPut. The tricked case restores the tricked idle on the next
		// animation, and the other case shows and primes the basket.
		if(currentAnimation == AnimationState.FifiPutRight.ToString() && DogBasket.Tricked && GameInfo.Instance.Rottweiler.ActionManager.Actions[GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex].Item.name.Equals("DogBasketPut"))
		{
			DogBasketAux1 = true;			
		}
		else if(currentAnimation == AnimationState.FifiPutRight.ToString() && !DogBasket.Tricked && GameInfo.Instance.Rottweiler.ActionManager.Actions[GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex].Item.name.Equals("DogBasketPut"))
		{
			ShowFifi = true;
		}
		
		if(currentAnimation == AnimationState.PoolFallWater.ToString() || currentAnimation == AnimationState.PoolFallEmpty.ToString())
		{
			if(DogBasket.Tricked)
			{
				LinkedTrickDog = true;
				GameInfo.Instance.Rottweiler.SetHasFifi(false);
			}
		}
		
		if(currentAnimation == AnimationState.PoolFallEmpty.ToString() && DogBasket.Tricked)
		{
			DontTrick = true;
		}
		
		// FifiElephantAux limits this to once. A later FixMid, with both items still tricked,
		// schedules hiding FifiElephant on the following animation.
		if(currentAnimation == AnimationState.RottLookAroundFifi.ToString() && Elephant.Tricked && CricketBat.Tricked && !FifiElephantAux)
		{
			FifiElephant.gameObject.SetActive(true);
			FifiElephant.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleNormal);
			FifiElephantAux = true;
		}
		
		if(FifiElephantAux && currentAnimation == AnimationState.FixMid.ToString() && Elephant.Tricked && CricketBat.Tricked)
		{
			FifiElephantAux = false;
			FixAux = true;
		}
		
		if(currentAnimation == AnimationState.ShopTryHedgehog.ToString() || currentAnimation == AnimationState.ShopTryOctopus.ToString())
		{
			// The tried item picks the idle the shop plays while hidden, before it reappears on
			// the next animation.
			if(TurbanShop.Tricked)
			{
				TurbanShop.SetObjectHidden(true);
				if( currentAnimation == AnimationState.ShopTryHedgehog.ToString())
				{				
					TurbanShop.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleNormal);
				}
				else if(currentAnimation == AnimationState.ShopTryOctopus.ToString())
				{
					TurbanShop.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleFuckedup);
				}
				
				TurbanShopAux = true;
			}
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
		
		// The first frame 12 reached after FifiPutLeft shows and primes the turban Fifi, once per
		// put.
		if(FifiPrimeAux && frameIndex == 12)
		{
			FifiPrimeAux = false;
			FifiTurban.SetObjectHidden(false);
			FifiPrime(true);
		}
	}
	
	internal void FifiPrime(bool prime)
	{
		FifiTurban.SetPrimed(prime);
	}
	
}
