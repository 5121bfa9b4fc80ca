/*
 * Finishes Android in-app purchases and grants what was bought. Initialize runs once, from the
 * first LateUpdate, with the saved user id. A click passes through OnClickExecuteOnCode to
 * OnClickExecute, which hands the product id to MainManager. When a purchase succeeds, Success
 * marks the player as paying in SaveData, grants the item picked by BillingProductId, and then
 * reports the sale using the Yen value. The SetData methods fill ItemCount, Before, After and Yen
 * with a product's quantity, the balances before and after, and its price.
 */
namespace Cross.Android
{
	using UnityEngine;

	public class BillingControllerCustom : BillingController
	{
		// ゲーム中に使用する商品の個数
		private const int ContinueTicketNum		= 1;
		private const int EventContinueTicketNum= 1;

		/// <summary>
		/// Stays true until the first LateUpdate. It is cleared before the SaveData check, so
		/// Initialize runs at most once, and it is not retried on later frames if SaveData was
		/// missing on that frame.
		/// </summary>
		private bool lateUpdate = true;

		// 商品の個数
		private int ItemCount
		{
			get
			{
				// The backing int01 is nullable, and a null reads as 0, so callers always get a
				// number. The other three properties follow the same pattern.
				return ((int01==null)?0:this.int01.Value);
			}
			set
			{
				this.int01 = value;
			}
		}
		// 購入前
		private int Before
		{
			get
			{
				return ((int02==null)?0:this.int02.Value);
			}
			set
			{
				this.int02 = value;
			}
		}
		// 購入後
		private int After
		{
			get
			{
				return ((int03==null)?0:this.int03.Value);
			}
			set
			{
				this.int03 = value;
			}
		}
		// 円
		private int Yen
		{
			get
			{
				return ((int04==null)?0:this.int04.Value);
			}
			set
			{
				this.int04 = value;
			}
		}
		public BillingProductId BillingProductId
		{
			get { return billingProductId; }
			set { billingProductId = value; }
		}

		void LateUpdate()
		{
			// SaveDataは遅れて登場するようでStartではダメ
			if( lateUpdate )
			{
				lateUpdate = false;
				if( SaveData.instance==null || SaveData.instance.data==null )
				{
					return;
				}
				Initialize( SaveData.instance.data.user_id );
			}
		}

		// @@@ Prime31は購入処理構造がいまいち分かりづらい。他機能での処理の方が判読しやすかったので、同じパターンで構築し直した
		public override void Success( JsonOperation jo, Prime31.GooglePurchase gp )
		{
			// The player is marked as paying before the switch, so this happens even for a product
			// id that no case matches.
			SaveData.instance.data.isPurchase = (int)DataTable.STATUS.Active;

			// An id not listed here grants nothing, but the analytics report below still runs.
			switch( this.BillingProductId )
			{
			case BillingProductId.diamond1:
			case BillingProductId.diamond2:
			case BillingProductId.diamond3:
			case BillingProductId.diamond4:
			case BillingProductId.diamond5:
			case BillingProductId.diamond6:
				// The enum name, for example "diamond3", is the key that DiamondShop looks up, so
				// the enum names must match the shop's product ids.
				BuySuccessDiamond( this.BillingProductId.ToString() );
				break;

			case BillingProductId.lifepoint:
				BuySuccessLifePoint();
				break;

			case BillingProductId.stageunlock:
				BuySuccessStageUnlock();
				break;

			case BillingProductId.continueticket:
				BuySccessContinueTicket();
				break;
				
			case BillingProductId.eventcontinueticket:
				BuySccessEventContinueTicket();
				break;

			case BillingProductId.starterpack:
				BuySuccessItemPack();
				break;
				
			case BillingProductId.cat22:
				BuySuccessCat( 22 );
				break;
			}

			// The grant above has already been saved. The empty catch means a failing report
			// cannot interrupt Success after the item is given.
			try
			{
				eeafSetting.CPA(9,Yen.ToString());
				Analytics.AnalyticsManager.MeasureTransaction (
					this.BillingProductId.ToString(),
					this.BillingProductId.ToString(),
					this.Yen,
					(gp!=null)? gp.orderId: string.Empty);
				AppsFlyerCustom.Purchase( this.Yen );
			}
			catch{}
		}

		public override void Failure( JsonOperation jo )
		{
		}
		
		public override void Finally( JsonOperation jo )
		{
		}
		
		//-----------------------------
		// クリックで起動
		//-----------------------------
		public void OnClickExecuteOnCode()
		{
			// 本来はここから購入処理が始まる
			// 直クリックでは不評だったので一つクッションを置いて安全性を高めた
			OnClickExecute();
		}

		protected override void OnClickExecute()
		{
			MainManager.instance.Purchase( BillingProductId.ToString(), true );
		}

		private bool SetDataDiamond( string productId )
		{
			DiamondShop.DiamondInfo di = DiamondShop.GetDiamondInfo( productId );
			// An unknown product id returns false and leaves the four fields unchanged.
			if( di==null ) return false;

			this.ItemCount = di.num;
			this.Before = SaveData.instance.data.diamondPoint;
			// Example: a balance of 100 diamonds and a pack of 50 gives Before 100 and After 150.
			this.After = SaveData.instance.data.diamondPoint + this.ItemCount;
			this.Yen = di.valueJP;
			return true;
		}
		
		private void BuySuccessDiamond( string productId )
		{
			DiamondShop.DiamondInfo di = DiamondShop.GetDiamondInfo( productId );
			// An id with no shop entry adds no diamonds and does not save.
			if( di==null ) return;

			SaveData.instance.data.diamondPoint += di.num;
			SaveData.instance.Save();
		}
		
		private void SetDataLifePoint()
		{
			this.ItemCount = 5;
			this.Before = SaveData.instance.data.chancePoint;
			this.After = SaveData.instance.data.chancePoint + this.ItemCount;
			this.Yen = 99;
		}
		
		private void BuySuccessLifePoint()
		{
			SaveData.instance.data.chancePoint += 5;
			SaveData.instance.Save();
		}
		
		private void SetDataStageUnlock()
		{
			this.ItemCount = 15;
			// Normally 15 stages are unlocked, or 25 when the lock is exactly at 35. Example: lock
			// 20 gives After 35; lock 35 gives After 60.
			if( SaveData.instance.data.playLockStage==35 )
			{
				this.ItemCount = 25;
			}
			this.Before = SaveData.instance.data.playLockStage;
			this.After = SaveData.instance.data.playLockStage + this.ItemCount;
			this.Yen = 99;
		}
		
		private void BuySuccessStageUnlock()
		{
			// How far the lock moves is decided by AddPlayLockStage, not by the ItemCount computed
			// in SetDataStageUnlock.
			SaveData.instance.AddPlayLockStage( SaveData.PlayUnlockType.Ticket );
		}
		
		private void SetDataContinueTicket()
		{
			this.ItemCount = ContinueTicketNum;
			this.Before = SaveData.instance.data.continuePoint;
			this.After = SaveData.instance.data.continuePoint + ContinueTicketNum;
			this.Yen = 99;
		}
		
		private void BuySccessContinueTicket()
		{
			// Adds one ticket, which equals ContinueTicketNum. The two must be changed together.
			SaveData.instance.data.continuePoint ++;
			SaveData.instance.Save();
		}
		
		private void SetDataEventContinueTicket()
		{
			this.ItemCount = EventContinueTicketNum;
			this.Before = SaveData.instance.data.eventContinueTicket;
			this.After = SaveData.instance.data.eventContinueTicket + EventContinueTicketNum;
			this.Yen = 99;
		}
		
		private void BuySccessEventContinueTicket()
		{
			SaveData.instance.data.eventContinueTicket ++;
			SaveData.instance.Save();
		}
		
		private void SetDataItemPack()
		{
			this.ItemCount = DiamondShop.ItemPackNum;
			this.Before = SaveData.instance.data.hammerPoint;
			this.After = SaveData.instance.data.hammerPoint + this.ItemCount;
			this.Yen = 240;
		}
		
		private void BuySuccessItemPack()
		{
			int num = DiamondShop.ItemPackNum;
			// Resets the starter timer and clears ItemPackFlag so the home popup no longer offers
			// the pack.
			SaveData.instance.data.StarterTimer = 0;

			// 購入したらHomePopupを使わない
			DiamondShop.ItemPackFlag = false;

			// The same count, ItemPackNum, goes to all four item types, while diamonds are a fixed
			// 15.
			SaveData.instance.data.crossPoint += num;
			SaveData.instance.data.bombPoint += num;
			SaveData.instance.data.rainbowPoint += num;
			SaveData.instance.data.hammerPoint += num;
			SaveData.instance.data.diamondPoint += 15;
			// Only the value 1 moves to 2; any other itemPack value is left as it is.
			if (SaveData.instance.data.itemPack == 1) {
				SaveData.instance.data.itemPack = 2;
			}

			SaveData.instance.Save();
		}
		
		private void SetDataCat( int catNo )
		{
			// Here ItemCount holds the cat number rather than a quantity, and Before and After are
			// left untouched.
			this.ItemCount = catNo;
			this.Yen = 99;
		}
		
		private void BuySuccessCat( int catNo )
		{
			CatSelectWindow.CatSelectOpenFlag = true;
			BuyDiamondWindow.GetItem( BuyDiamondWindow.Category.Cat, catNo, 1, 0, true );
		}
	}
}
