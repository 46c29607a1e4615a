/*
 * Coin purchase popup with three screens that are shown one at a time: not enough coins, buy
 * prompt and success. BuyCoins subscribes to IAPHandler's purchase event and starts the purchase.
 * The handler unsubscribes on any result; on success it adds 1000 coins and shows a closed chest,
 * and opening the chest swaps the buttons.
 */
using UnityEngine;

public class PenCoinShop : MonoBehaviour
{
	public static PenCoinShop instance;

	public GameObject NotEnoughCoinsScreen;
	public GameObject BuyCoinsScreen;
	public GameObject SuccessScreen;
	public GameObject SuccessButton_OpenChest;
	public GameObject SuccessButton_Ok;

	public UILabel priceLabel;
	public Animation chestAnim;

	public ParticleSystem particlesChestOpen;
	public ParticleSystem particlesChestClosed;
	
	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		// This object matches none of the three screens, so passing it hides them all; Close uses
		// the same trick.
		ToggleScreens(this.gameObject);
	}

	void ToggleScreens(GameObject _targetScreen)
	{
		NotEnoughCoinsScreen.SetActive( NotEnoughCoinsScreen == _targetScreen );
		BuyCoinsScreen.SetActive( BuyCoinsScreen == _targetScreen );
		SuccessScreen.SetActive( SuccessScreen == _targetScreen );
	}
	
	public void PromptNotEnoughCoinsScreen()
	{
		ToggleScreens( NotEnoughCoinsScreen );
	}

	public void PromptBuyCoinsScreen()
	{
		priceLabel.text = IAPHandler.GetFormattedPrice("com.telranix.sealifebook.coinpacksmall");
		ToggleScreens( BuyCoinsScreen );
	}
	
	public void BuyCoins()
	{
		// The handler removes itself on its first callback, so repeated purchases do not stack
		// subscriptions.
		IAPHandler.OnPurchaseFinished += HandleOnPurchaseFinished;
		IAPHandler.MakePurchase("com.telranix.sealifebook.coinpacksmall");
	}

	void HandleOnPurchaseFinished(bool wasSuccessful, string productID)
	{
		IAPHandler.OnPurchaseFinished -= HandleOnPurchaseFinished;
		if(wasSuccessful)
		{
			// updateValues stays false from the coin grant until OpenChest sets it back to true.
			PenModeGUI.updateValues = false;
			PenPlayerStats.AddCoins(1000f);
			
			ToggleScreens( SuccessScreen );
			
			chestAnim.Play("idle");
			particlesChestOpen.gameObject.SetActive(false);
			particlesChestClosed.gameObject.SetActive(true);
			
			SuccessButton_OpenChest.SetActive(true);
			SuccessButton_Ok.SetActive(false);
		}
	}

	public void OpenChest()
	{
		chestAnim.Play("open");
		particlesChestOpen.gameObject.SetActive(true);
		particlesChestClosed.gameObject.SetActive(false);

		SuccessButton_OpenChest.SetActive(false);
		SuccessButton_Ok.SetActive(true);
		
		PenModeGUI.updateValues = true;
	}
	
	public void Close()
	{
		ToggleScreens( this.gameObject );
	}
}
