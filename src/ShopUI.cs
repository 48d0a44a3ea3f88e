/*
 * Runs the in-game shop: skin buttons that move from buy to equip to equipped, coin purchases of
 * consumable power-ups, and real-money packs. Each ShopElement holds one skin's three sibling
 * buttons and a state built from GameManager.unlockSkin and activeSkin. LateUpdate calls Refresh
 * on each element every frame, which drives both its button visibility and its delayed purchase
 * animation. Power-up purchases set currentIndex, apply at once through ReallyBuy, and then lock
 * further buys until the Update animation on others[currentIndex] ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour {

	/// <summary>
	/// One skin slot; root's parent must contain children named BuyButton, EquipButton and
	/// EquippedButton.
	/// </summary>
	[System.Serializable]
	public class ShopElement
	{
		public ShopElementState state;
		public Transform root;
		
		private GameObject buy;
		private GameObject equip;
		private GameObject equipped;

		/// <summary>
		/// Animation clock for the buy button; the coin deduction waits until it reaches
		/// animDuration.
		/// </summary>
		private float timeCounter;
		private bool needAnim;
		/// <summary>
		/// The price and index chosen in Interact, kept until ReallyBuy runs at the end of the
		/// animation.
		/// </summary>
		private int finalPrice;
		private int finalindex;
		
		private GameManager gameManager;
		private ShopUI shop;

		/// <summary>
		/// Needs a GameManager, which OnEnable supplies before Start calls this. unlockSkin values
		/// 0 and 1 map to BUY and EQUIP, and the active skin overrides both to EQUIPPED.
		/// </summary>
		public void Initialize(GameManager gm, ShopUI shopUI, int index)
		{
			shop = shopUI;

			state = (ShopElementState)gm.unlockSkin[index];

			if(gm.activeSkin == index)
			{
				state = ShopElementState.EQUIPPED;
			}

			buy = root.parent.FindChild("BuyButton").gameObject;
			equip = root.parent.FindChild("EquipButton").gameObject;
			equipped = root.parent.FindChild("EquippedButton").gameObject;

			switch(state)
			{
				case ShopElementState.BUY:
					equip.SetActive(false);
					equipped.SetActive(false);
					buy.SetActive(true);
				break;
				
				case ShopElementState.EQUIP:
					buy.SetActive(false);
					equipped.SetActive(false);
					equip.SetActive(true);
				break;
				
				case ShopElementState.EQUIPPED:
					equip.SetActive(false);
					buy.SetActive(false);
					equipped.SetActive(true);
				break;
			}
		}
		
		public void Refresh()
		{
			// Runs every frame from LateUpdate, so a pending buy animation advances here and the
			// buttons are reset to match the state.
			switch(state)
			{
				case ShopElementState.BUY:
					if(needAnim)
					{
						// Scale is defaultScale plus the curve at elapsed/duration; for example,
						// with a duration of 0.5 s and 0.25 s elapsed, the curve is sampled at
						// 0.5.
						buy.transform.localScale = Vector3.one * shop.defaultScale + Vector3.one * shop.animCurve.Evaluate((timeCounter/shop.animDuration));
						timeCounter += Time.deltaTime;
						// When the clock reaches the duration it resets and the actual purchase is
						// attempted.
						if(timeCounter >= shop.animDuration)
						{
							timeCounter = 0;
							ReallyBuy();
						}
					}

					equip.SetActive(false);
					equipped.SetActive(false);
					buy.SetActive(true);
				break;
				
				case ShopElementState.EQUIP:
					buy.SetActive(false);
					equipped.SetActive(false);
					equip.SetActive(true);
				break;
				
				case ShopElementState.EQUIPPED:
					equip.SetActive(false);
					buy.SetActive(false);
					equipped.SetActive(true);
				break;
			}
		}
		
		/// <summary>
		/// In BUY state this only picks the price and starts the animation; it returns true when
		/// coins cover the price, before anything is deducted. In EQUIP state it equips at once,
		/// saves and returns true. It returns false when already EQUIPPED.
		/// </summary>
		public bool Interact(int index, GameManager gm)
		{
			bool buyed = false;

			switch(state)
			{
				case ShopElementState.BUY:
					int finalprice = 0;
					// Index 0 is free; indices 1 to 5 take their prices from ProjectManager, and
					// any other index also costs 0.
					switch(index)
					{
						case 0:
							finalprice = 0;
						break;
						
						case 1:
							finalprice = ProjectManager.unlockJapan_Price;
						break;
						
						case 2:
							finalprice = ProjectManager.unlockCamo_Price;
						break;
						
						case 3:
							finalprice = ProjectManager.unlockTiny_Price;
						break;
						
						case 4:
							finalprice = ProjectManager.unlockUsa_Price;
						break;
						
						case 5:
							finalprice = ProjectManager.unlockBalloon_Price;
						break;
					}
					finalindex = index;
					finalPrice = finalprice;
					gameManager = gm;
					needAnim = true;

					if(finalprice <= GameManager.Instance.totalCoins)
					{
						buyed = true;
					}
				break;
				
				// Equipping records activeSkin and saves; ShopUI.BuySkin then unequips the others.
				case ShopElementState.EQUIP:
					state = ShopElementState.EQUIPPED;
					gm.activeSkin = index;
					gm.SaveData();
					equip.SetActive(false);
					buy.SetActive(false);
					equipped.SetActive(true);
					buyed = true;
				break;
			}

			return buyed;
		}

		/// <summary>
		/// Checks the coin balance again because it runs an animation later than Interact; if coins
		/// are short the state stays BUY and nothing is saved.
		/// </summary>
		private void ReallyBuy()
		{
			timeCounter = 0;
			needAnim = false;
			if(finalPrice <= gameManager.totalCoins)
			{
				gameManager.totalCoins -= finalPrice;
				// Marks the skin as owned and active in one save.
				gameManager.unlockSkin[finalindex] = 1;
				gameManager.activeSkin = finalindex;
				state = ShopElementState.EQUIPPED;
				equip.SetActive(false);
				buy.SetActive(false);
				equipped.SetActive(true);
				gameManager.SaveData();
			}
		}

		/// <summary>
		/// Switches only this element's buttons and state; GameManager is not changed.
		/// </summary>
		public void Unequip()
		{
			equipped.SetActive(false);
			buy.SetActive(false);
			equip.SetActive(true);
			state = ShopElementState.EQUIP;
		}

		public GameObject Buy
		{
			get
			{
				return buy;
			}
		}

		public GameObject Equip
		{
			get
			{
				return equip;
			}
		}

		public GameObject Equipped
		{
			get
			{
				return equipped;
			}
		}
	}
	
	/// <summary>
	/// The first two values line up with the 0 and 1 stored in GameManager.unlockSkin.
	/// </summary>
	public enum ShopElementState
	{
		BUY = 0,
		EQUIP = 1,
		EQUIPPED = 2
	}

	[Header("Animation")]
	public AnimationCurve animCurve;
	public float animDuration;
	public float defaultScale;

	[Header("References")]
	public RectTransform pivot;
	public ShopElement[] elements;
	public Text scoreLabel;
	/// <summary>
	/// Power-up buttons animated by Update, indexed by currentIndex, so this array must have
	/// entries up to index 10.
	/// </summary>
	public Transform[] others;

	[Header("Project Manager")]
	public Text shieldPriceA;
	public Text shieldPriceB;
	public Text freezePrice;
	public Text littlePrice;
	public Text bulletsPrice;
	public Text japanPrice;
	public Text camuPrice;
	public Text tinyPrice;
	public Text usaPrice;
	public Text balloonPrice;
	public Text surprisePrice;
	public Text coinsLowPrice;
	public Text coinsNormalPrice;
	public Text coinsHighPrice;
	public Text unlockAllPrice;
	public Text noAdsPrice;
	public GameObject returniOS;
	public GameObject returnAndroid;

	private GameManager gameManager;
	private iOSManager iosManager;
	/// <summary>
	/// Selects the product in ReallyBuy: 0 to 2 and 8 to 9 are coin power-ups, 3 to 7 are
	/// real-money packs, 10 is no-ads. It is set to -1 once the animation ends.
	/// </summary>
	private int currentIndex;
	private float timeCounter;
	private bool needAnim;
	private PlayerMovement playerMovement;

	/// <summary>
	/// Element initialization depends on gameManager, which OnEnable has set by this point.
	/// </summary>
	private void Start ()
	{
		for(int e = 0; e < elements.Length; e++)
		{
			elements[e].Initialize(gameManager, this, e);
		}

		GameObject tom = GameObject.Find("Tom");
		if(tom)
		{
			playerMovement = tom.GetComponent<PlayerMovement>();
		}

		string symbol = " ";
		// "n0" groups digits with no decimals, so 1500 is shown as 1,500 under an English culture.
		shieldPriceA.text = ProjectManager.shieldA_Price.ToString("n0");
		shieldPriceB.text = ProjectManager.shieldB_Price.ToString("n0");
		freezePrice.text = ProjectManager.freeze_Price.ToString("n0");
		littlePrice.text = ProjectManager.little_Price.ToString("n0");
		bulletsPrice.text = ProjectManager.bullets_Price.ToString("n0");
		japanPrice.text = ProjectManager.unlockJapan_Price.ToString("n0");
		camuPrice.text = ProjectManager.unlockCamo_Price.ToString("n0");
		tinyPrice.text = ProjectManager.unlockTiny_Price.ToString("n0");
		usaPrice.text = ProjectManager.unlockUsa_Price.ToString("n0");
		balloonPrice.text = ProjectManager.unlockBalloon_Price.ToString("n0");
		// Real-money prices use "F", which gives two decimals, so 0.99 is shown as 0.99, followed
		// by a space.
		surprisePrice.text = ProjectManager.surprise_Price.ToString("F") + symbol;
		coinsLowPrice.text = ProjectManager.coinsLow_PriceF.ToString("F") + symbol;
		coinsNormalPrice.text = ProjectManager.coinsNormal_PriceF.ToString("F") + symbol;
		coinsHighPrice.text = ProjectManager.coinsHigh_PriceF.ToString("F") + symbol;
		unlockAllPrice.text = ProjectManager.unlockAll_PriceF.ToString("F") + symbol;
		noAdsPrice.text = ProjectManager.noAds_PriceF.ToString("F") + symbol;

		// Getting Instance here may create the Android manager. Purchases are restored only after
		// its product details have loaded.
		if(AndroidManager.Instance.NeedUnlock) AndroidManager.Instance.RestorePurchases();
		returnAndroid.SetActive(true);
		returniOS.SetActive(false);
	}
	 
	/// <summary>
	/// Runs before Start, so it fills in the managers that Start and LateUpdate use.
	/// </summary>
	private void OnEnable () 
	{
		if(!gameManager) gameManager = GameManager.Instance;
		if(!iosManager) iosManager = iOSManager.Instance;
	}
	
	/// <summary>
	/// Refreshes the coin label, the elements and the player's skin every frame, after Update.
	/// </summary>
	private void LateUpdate ()
	{
		scoreLabel.text = gameManager.totalCoins.ToString();
		
		for(int e = 0; e < elements.Length; e++)
		{
			elements[e].Refresh();
		}

		if(playerMovement)
		{
			playerMovement.UpdateSkin();
		}
	}
	
	private void Update ()
	{
		if(needAnim)
		{
			// Same curve as the skin buttons but at half height: defaultScale plus 0.5 times the
			// curve value.
			others[currentIndex].localScale = Vector3.one * defaultScale + Vector3.one * animCurve.Evaluate((timeCounter/animDuration)) * .5f;
			timeCounter += Time.deltaTime;
			if(timeCounter >= animDuration)
			{
				timeCounter = 0;
				needAnim = false;
				currentIndex = -1;
			}
		}
	}

	/// <summary>
	/// Uses currentIndex as the product selector. Coin purchases check the balance, deduct, add
	/// units and save in one step. Cases 1, 2, 8 and 9 also skip when the stock already equals
	/// 9999999, the value set by unlock-all.
	/// </summary>
	private void ReallyBuy()
	{
		ProjectManager.DebugMessage("ShopUI: trying to buy product index: " + currentIndex);
		switch(currentIndex)
		{
			case 0:
				if(gameManager.totalCoins >= ProjectManager.shieldA_Price)
				{
					gameManager.totalCoins -= ProjectManager.shieldA_Price;
					gameManager.totalSunrise += ProjectManager.shieldA_Units;
					gameManager.SaveData();
				}
			break;
				
			case 1:
				if(gameManager.totalCoins >= ProjectManager.shieldB_Price && gameManager.totalSunrise != 9999999)
				{
					gameManager.totalCoins -= ProjectManager.shieldB_Price;
					gameManager.totalSunrise += ProjectManager.shieldB_Units;
					gameManager.SaveData();
				}
			break;
				
			case 2:
				if(gameManager.totalCoins >= ProjectManager.freeze_Price && gameManager.totalFreeze != 9999999)
				{
					gameManager.totalCoins -= ProjectManager.freeze_Price;
					gameManager.totalFreeze += ProjectManager.freeze_Units;
					gameManager.SaveData();
				}
			break;
				
			// Indices 3 to 7 map to real-money products by subtracting 3; for example,
			// BuyInAppPurchase(2) sets index 5, which becomes case 2, coinsHigh_Name.
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
				string product = string.Empty;
				switch(currentIndex-3)
				{
					case 0:
						product = ProjectManager.coinsLow_Name;
					break;
					
					case 1:
						product = ProjectManager.coinsNormal_Name;
					break;
					
					case 2:
						product = ProjectManager.coinsHigh_Name;
					break;
					
					case 3:
						product = ProjectManager.unlockAll_Name;
					break;
					
					case 4:
						product = ProjectManager.surprise_Name;
					break;
				}
				// Any other index leaves product empty, and the empty name is still passed to the
				// billing call.
				iosManager.BillingBuyProduct(product);
			break;
				
			case 8:
				if(gameManager.totalCoins >= ProjectManager.little_Price && gameManager.totalLittle != 9999999)
				{
					gameManager.totalCoins -= ProjectManager.little_Price;
					gameManager.totalLittle += ProjectManager.little_Units;
					gameManager.SaveData();
				}
			break;
				
			case 9:
				if(gameManager.totalCoins >= ProjectManager.bullets_Price && gameManager.totalBullets != 9999999)
				{
					gameManager.totalCoins -= ProjectManager.bullets_Price;
					gameManager.totalBullets += ProjectManager.bullets_Units;
					gameManager.SaveData();
				}
			break;
				
			case 10:
				iosManager.BillingBuyProduct(ProjectManager.noAds_Name);
			break;
		}
	}
	
	/// <summary>
	/// Sets fixed large totals, marks every skin owned, saves, and then switches the skin buttons
	/// through UnlockAll.
	/// </summary>
	public void UnlockCode()
	{
		gameManager.totalCoins = 1000000;
		gameManager.totalSunrise = 9999999;
		gameManager.totalFreeze = 9999999;
		gameManager.totalLittle = 9999999;
		gameManager.totalBullets = 9999999;
		gameManager.noAds = 1;
		for(int i = 0; i < gameManager.unlockSkin.Length; i++)
		{
			gameManager.unlockSkin[i] = 1;
		}
		gameManager.SaveData();
		UnlockAll();
	}
	
	/// <summary>
	/// needAnim blocks repeat taps until the Update animation on this item finishes; the purchase
	/// itself runs before the animation.
	/// </summary>
	public void BuyShieldA()
	{
		if(!needAnim)
		{
			currentIndex = 0;
			ReallyBuy();
			needAnim = true;
		}
	}
	
	public void BuyShieldB()
	{
		if(!needAnim)
		{
			currentIndex = 1;
			ReallyBuy();
			needAnim = true;
		}
	}
	
	public void BuyFreeze()
	{
		if(!needAnim)
		{
			currentIndex = 2;
			ReallyBuy();
			needAnim = true;
		}
	}
	
	public void BuyLittle()
	{
		if(!needAnim)
		{
			currentIndex = 8;
			ReallyBuy();
			needAnim = true;
		}
	}
	
	public void BuyBullets()
	{
		if(!needAnim)
		{
			currentIndex = 9;
			ReallyBuy();
			needAnim = true;
		}
	}
	
	public void BuySkin(int index)
	{
		// result is true on a successful equip, or on a buy the player can afford before its
		// animation has run.
		bool result = elements[index].Interact(index, gameManager);
		if(result)
		{
			for(int i = 0; i < elements.Length; i++)
			{
				// Any other element showing EQUIPPED is switched back to EQUIP, leaving the one
				// just chosen.
				if(index != i && elements[i].state == ShopElementState.EQUIPPED)
				{
					elements[i].state = ShopElementState.EQUIP;
					elements[i].Equipped.SetActive(false);
					elements[i].Buy.SetActive(false);
					elements[i].Equip.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// pack 0 to 4 becomes index 3 to 7 in ReallyBuy.
	/// </summary>
	public void BuyInAppPurchase(int pack)
	{
		if(!needAnim)
		{
			currentIndex = pack+3;
			ReallyBuy();
			needAnim = true;
		}
	}
	
	public void BuyNoAds()
	{
		if(!needAnim)
		{
			currentIndex = 10;
			ReallyBuy();
			needAnim = true;
		}
	}
	
	public void RestorePurchases() 
	{
		ProjectManager.DebugMessage("ShopUI: attempting to restore purchases");
		iosManager.BillingRestorePurchases();
	}

	/// <summary>
	/// Only slots in BUY move to EQUIP; an equipped skin keeps its state.
	/// </summary>
	public void UnlockAll()
	{
		for(int i = 0; i < elements.Length; i++)
		{
			if(elements[i].state == ShopElementState.BUY)
			{
				elements[i].state = ShopElementState.EQUIP;
				elements[i].Refresh();
			}
		}
	}
}
