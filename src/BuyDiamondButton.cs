using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine.SceneManagement;
#if UNITY_ANDROID
using SoundSetting;
#endif

public class BuyDiamondButton : MonoBehaviour {

	public ItemType itemType;
	public BuyDiamondWindow buyDiamondWindow;

	public bool directFlag;
	public bool immediateFlag;
	public bool faceBookFlag;

	public bool onClickFlag = true;

	private const string PriceJP2 = "個と交換";

	#region　商品一覧
	public static readonly List<Item> itemList = new List<Item>
	{
		//コンティニューチケット x 1
		new Item
		{
			titleJP="コンティニューチケット",
			titleEN="ContinueTicket",
			textJP="+5回動かせる\nチケットです",
			textEN="It is the ticket to move five more times",
			itemSpriteName="continue",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.ContinueTicket,
		},
		//ライフポイント　x 5
		new Item
		{
			titleJP="ライフポイントx5",
			titleEN="LifePoint x5",
			textJP="ステージに挑戦するためのポイントです",
			textEN="It is a point of order to challenge the stage",
			itemSpriteName="life",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=5,
			category = BuyDiamondWindow.Category.LifeUp
		},
		//ねこじゃらし　x 3
		new Item
		{
			titleJP="ねこじゃらし x3",
			titleEN="Setaria x3",
			textJP="好きな場所のブロックを\n一つ破壊できます",
			textEN="You can destroy one block",
			itemSpriteName="sword",
			itemAtlasName = string.Empty,
			itemPrice=9,
			addNum=3,
			category = BuyDiamondWindow.Category.Hammer
		},
		//レインボーブロック　x 3
		new Item
		{
			titleJP="レインボーブロック x3",
			titleEN="RainbowBlock x3",
			textJP="一種類のブロックを\n全て消します",
			textEN="I turn off all the blocks of one type",
			itemSpriteName="block_19_1",
			itemAtlasName = string.Empty,
			itemPrice=9,
			addNum=3,
			category = BuyDiamondWindow.Category.Rainbow
		},
		//ライフ上限　＋3
		new Item
		{
			titleJP="ライフ上限+3",
			titleEN="LifeLimit+3",
			textJP="ライフ上限が増えます",
			textEN="Life limit increases.",
			itemSpriteName="add_life",
			itemAtlasName = string.Empty,
			itemPrice=75,
			addNum=3,
			category = BuyDiamondWindow.Category.LifeLimitPlus
		},
		//スローブロック　x 3
		new Item
		{
			titleJP="スローブロック x3",
			titleEN="SlowBlock x3",
			textJP="スローになりMovesが\n減らなくなります",
			textEN="Moves will not reduce it becomes slow",
			itemSpriteName="block_21_1",
			itemAtlasName = string.Empty,
			itemPrice=6,
			addNum=3,
			category = BuyDiamondWindow.Category.Slow
		},
		//爆弾ブロック　x 3
		new Item
		{
			titleJP="爆弾ブロック x3",
			titleEN="BombBlock x3",
			textJP="消えると周りの\nブロックを巻き込みます",
			textEN="The inclusion of the block around it disappears",
			itemSpriteName="block_16_1",
			itemAtlasName = string.Empty,
			itemPrice=6,
			addNum=3,
			category = BuyDiamondWindow.Category.Bomb
		},
		//十字ブロック　x 3
		new Item
		{
			titleJP="クロスブロック x3",
			titleEN="CrossBlock x3",
			textJP="十字にブロックを\n破壊します",
			textEN="I will destroy the block to cross",
			itemSpriteName="block_14_1",
			itemAtlasName = string.Empty,
			itemPrice=6,
			addNum=3,
			category = BuyDiamondWindow.Category.Cross
		},

		//ステージアンロック
		new Item{
			titleJP="ステージロック解除",
			titleEN="StageUnlock",
			textJP="ステージのロックを解除します",
			textEN="I will unlock the stage",
			itemSpriteName="frame_6_lock",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.StageUnlock,
		},

		//イベント用コンティニューチケット（フィルバート　＋５手）
		new Item
		{
			titleJP="イベント用コンティニューチケット",
			titleEN="EventContinueTicket",
			textJP="+5回動かせる\nイベント用チケットです",
			textEN="It is the event ticket to move five more times",
			itemSpriteName="continue_event",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.EventContinueTicket
		},
		//ねこじゃらし　x 1
		new Item
		{
			titleJP="ねこじゃらし",
			titleEN="Setaria",
			textJP="好きな場所のブロックを\n一つ破壊できます",
			textEN="You can destroy one block",
			itemSpriteName="sword",
			itemAtlasName = string.Empty,
			itemPrice=3,
			addNum=1,
			category = BuyDiamondWindow.Category.Hammer
		},
		//レインボーブロック　x 1
		new Item
		{
			titleJP="レインボーブロック",
			titleEN="RainbowBlock",
			textJP="一種類のブロックを\n全て消します",
			textEN="I turn off all the blocks of one type",
			itemSpriteName="block_19_1",
			itemAtlasName = string.Empty,
			itemPrice=3,
			addNum=1,
			category = BuyDiamondWindow.Category.Rainbow
		},
		//スローブロック　x 1
		new Item
		{
			titleJP="スローブロック",
			titleEN="SlowBlock",
			textJP="スローになりMovesが\n減らなくなります",
			textEN="Moves will not reduce it becomes slow",
			itemSpriteName="block_21_1",
			itemAtlasName = string.Empty,
			itemPrice=2,
			addNum=1,
			category = BuyDiamondWindow.Category.Slow
		},
		//爆弾ブロック　x 1
		new Item
		{
			titleJP="爆弾ブロック",
			titleEN="BombBlock",
			textJP="消えると周りの\nブロックを巻き込みます",
			textEN="The inclusion of the block around it disappears",
			itemSpriteName="block_16_1",
			itemAtlasName = string.Empty,
			itemPrice=2,
			addNum=1,
			category = BuyDiamondWindow.Category.Bomb
		},
		//十字ブロック　x 1
		new Item
		{
			titleJP="クロスブロック",
			titleEN="CrossBlock",
			textJP="十字にブロックを\n破壊します",
			textEN="I will destroy the block to cross",
			itemSpriteName="block_14_1",
			itemAtlasName = string.Empty,
			itemPrice=2,
			addNum=1,
			category = BuyDiamondWindow.Category.Cross
		},
		//手数増加
		new Item
		{
			titleJP="移動回数 +3",
			titleEN="Moves +3",
			textJP="+3回動かせるようになります",
			textEN="It is the item to move three more times",
			itemSpriteName=string.Empty,
			itemAtlasName = string.Empty,
			itemPrice=3,
			addNum=1,
			category = BuyDiamondWindow.Category.MovePlus
		},
		//シャッフル
		new Item
		{
			titleJP="シャッフル",
			titleEN="Shuffle",
			textJP="ブロックの配置を\nシャッフル出来ます",
			textEN="Shuffle the placement of the block",
			itemSpriteName="shuffle",
			itemAtlasName = string.Empty,
			itemPrice=2,
			addNum=1,
			category = BuyDiamondWindow.Category.Shuffle
		},
		//スキル再使用可能
		new Item
		{
			titleJP="スキル",
			titleEN="Skill",
			textJP="スキルが再使用可能になります。",
			textEN=string.Empty,
			itemSpriteName="cat_face",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Skill
		},
		//交換
		new Item
		{
			titleJP="交換",
			titleEN="Exchange",
			textJP="2つの通常ブロックを\n交換出来ます。",
			textEN="You can exchange the two general blocks.",
			itemSpriteName="shuffle",
			itemAtlasName = string.Empty,
			itemPrice=3,
			addNum=1,
			category = BuyDiamondWindow.Category.Exchange
		},

		//きせかえガチャ
		new Item
		{
			titleJP=string.Empty,
			titleEN=string.Empty,
			textJP="きせかえ",
			textEN="Dress up",
			itemSpriteName="c_roulette_icon",
			itemAtlasName = "Item",
			currency = CurrencyType.Diamond,
			itemPrice=8,
			addNum=0,
			category = BuyDiamondWindow.Category.DressUpGacha
		},
		//きせかえ上限＋1
		new Item
		{
			titleJP="きせかえ +1",
			titleEN="Change +1",
			textJP="きせかえをつけれる数が増えます",
			textEN="Change possible num +1",
			itemSpriteName="ribbon",
			itemAtlasName = "Animetion",
			currency = CurrencyType.Diamond,
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.DressCapacity
		},
		//ネコちゃん上限＋1
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=10,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=15,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=20,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=25,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=30,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=35,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=50,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=65,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=90,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		new Item
		{
			titleJP="ネコちゃん +1",
			titleEN="Cat Plus +1",
			textJP="ネコちゃんの出せる数が増えます。",
			textEN="Cat will increase.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=130,
			addNum=1,
			category = BuyDiamondWindow.Category.CatCapacity
		},
		//子猫ちゃん上限＋5
		new Item
		{
			titleJP="子猫ちゃん +5",
			titleEN="Kitten Plus +5",
			textJP="子猫ちゃんの上限数が増えます。",
			textEN="Kitten will increase 5.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=5,
			category = BuyDiamondWindow.Category.BabyCatCapacity
		},
		//時間短縮
		new Item
		{
			titleJP="時間短縮",
			titleEN="Time crunch",
			textJP="子猫ちゃんがすぐ生まれます。",
			textEN="Kitten is born immediately.",
			itemSpriteName="block_8_1",
			itemAtlasName = string.Empty,
			itemPrice=5,
			addNum=0,
			category = BuyDiamondWindow.Category.CouplingShortening
		},

		//ネコちゃんガシャ
		new Item
		{
			titleJP="Cat22",
			titleEN=string.Empty,
			textJP=string.Empty,
			textEN=string.Empty,
			itemSpriteName=string.Empty,
			itemAtlasName = string.Empty,
			itemPrice=8,
			addNum=22,
			category = BuyDiamondWindow.Category.Cat
		},

		//ショップ用ガシャ
		//ベッド
		new Item
		{
			titleJP="ベッド1",
			titleEN="Bed1",
			textJP="一般的な使いやすいベッド。\n寝心地はまぁそれなり。\n",
			textEN="一般的な使いやすいベッド。\n寝心地はまぁそれなり。\n",
			itemSpriteName="shop_icon_bed_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド2",
			titleEN="Bed2",
			textJP="初心者にもオススメ！\n周りがもふもふ素材で\nねこちゃんも大喜び！",
			textEN="初心者にもオススメ！\n周りがもふもふ素材で\nねこちゃんも大喜び！",
			itemSpriteName="shop_icon_bed_2",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=2,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド3",
			titleEN="Bed3",
			textJP="猫耳を付けたシックなベッド。\nあっという間にセレブ気分。\n",
			textEN="猫耳を付けたシックなベッド。\nあっという間にセレブ気分。\n",
			itemSpriteName="shop_icon_bed_3",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=3,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド4",
			titleEN="Bed4",
			textJP="猫鍋好き必見！\n手軽に猫鍋が出来ちゃう\n特別なベッド。むしろ鍋。",
			textEN="猫鍋好き必見！\n手軽に猫鍋が出来ちゃう\n特別なベッド。むしろ鍋。",
			itemSpriteName="shop_icon_bed_4",
			itemAtlasName = "Shop",
			itemPrice=12,
			addNum=4,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド5",
			titleEN="Bed5",
			textJP="かわいいクッション付き\nベッド。\n寝心地バツグン！",
			textEN="かわいいクッション付き\nベッド。\n寝心地バツグン！",
			itemSpriteName="shop_icon_bed_5",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=5,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド6",
			titleEN="Bed6",
			textJP="背もたれ付きベッド。\nカバーが付いていて\nお手入れ簡単♪",
			textEN="背もたれ付きベッド。\nカバーが付いていて\nお手入れ簡単♪",
			itemSpriteName="shop_icon_bed_6",
			itemAtlasName = "Shop",
			itemPrice=18,
			addNum=6,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド7",
			titleEN="Bed7",
			textJP="下に絨毯が付いてより\n豪華になったベッド。\nバスゲット型。",
			textEN="下に絨毯が付いてより\n豪華になったベッド。\nバスゲット型。",
			itemSpriteName="shop_icon_bed_7",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=7,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド8",
			titleEN="Bed8",
			textJP="通気性の良いスノコタイプ\nのベッド。\nぬいぐるみで夏を演出♪",
			textEN="通気性の良いスノコタイプ\nのベッド。\nぬいぐるみで夏を演出♪",
			itemSpriteName="shop_icon_bed_8",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=8,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド9",
			titleEN="Bed9",
			textJP="お菓子型のふかふかベッド。\nねこちゃん達大興奮！\n中から良い香りが……？",
			textEN="お菓子型のふかふかベッド。\nねこちゃん達大興奮！\n中から良い香りが……？",
			itemSpriteName="shop_icon_bed_9",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=9,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド10",
			titleEN="Bed10",
			textJP="大きなふんわりベッド。\n夏は布団の上で、冬は中に\n入ればぬくぬくです♪",
			textEN="大きなふんわりベッド。\n夏は布団の上で、冬は中に\n入ればぬくぬくです♪",
			itemSpriteName="shop_icon_bed_10",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=10,
			category = BuyDiamondWindow.Category.Bed
		},
		new Item
		{
			titleJP="ベッド11",
			titleEN="Bed11",
			textJP="ハロウィン仕様のベッド。\nカボチャのぬいぐるみは\n頭にも被れちゃう♪",
			textEN="ハロウィン仕様のベッド。\nカボチャのぬいぐるみは\n頭にも被れちゃう♪",
			itemSpriteName="shop_icon_bed_11",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=11,
			category = BuyDiamondWindow.Category.Bed
		},

		//エサ入れ
		new Item
		{
			titleJP="エサ入れ1",
			titleEN="Bowl1",
			textJP="一般的な\n使いやすいエサ入れ。\n",
			textEN="一般的な\n使いやすいエサ入れ。\n",
			itemSpriteName="shop_icon_bowl_1",
			itemAtlasName = "Shop",
			itemPrice=0,
			addNum=1,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ2",
			titleEN="Bowl2",
			textJP="ガラスの器になり、\nおしゃれ感UP！\n",
			textEN="ガラスの器になり、\nおしゃれ感UP！\n",
			itemSpriteName="shop_icon_bowl_2",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=2,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ3",
			titleEN="Bowl3",
			textJP="猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！\n",
			textEN="猫耳の付いたエサ入れ。\nお顔もついてとてもキュート！\n",
			itemSpriteName="shop_icon_bowl_3",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=3,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ4",
			titleEN="Bowl4",
			textJP="陶器でできたエサ入れ。\n和の雰囲気を感じる一品。\n",
			textEN="陶器でできたエサ入れ。\n和の雰囲気を感じる一品。\n",
			itemSpriteName="shop_icon_bowl_4",
			itemAtlasName = "Shop",
			itemPrice=12,
			addNum=4,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ5",
			titleEN="Bowl5",
			textJP="アクセサリー付きの\nエサ入れ。おしゃれな\nねこちゃんにぴったり！",
			textEN="アクセサリー付きの\nエサ入れ。おしゃれな\nねこちゃんにぴったり！",
			itemSpriteName="shop_icon_bowl_5",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=5,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ6",
			titleEN="Bowl6",
			textJP="フリル付きのエサ入れ。\n食事中もねこちゃんたちの\n上品さを失いません。",
			textEN="フリル付きのエサ入れ。\n食事中もねこちゃんたちの\n上品さを失いません。",
			itemSpriteName="shop_icon_bowl_6",
			itemAtlasName = "Shop",
			itemPrice=18,
			addNum=6,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ7",
			titleEN="Bowl7",
			textJP="編み込み型のエサ入れ。\n中は銀のボウルが入って\nいるので、ミルクもOK！",
			textEN="編み込み型のエサ入れ。\n中は銀のボウルが入って\nいるので、ミルクもOK！",
			itemSpriteName="shop_icon_bowl_7",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=7,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ8",
			titleEN="Bowl8",
			textJP="ツギハギ模様のエサ入れ。\nコウモリの装飾で\nハロウィンを演出！",
			textEN="ツギハギ模様のエサ入れ。\nコウモリの装飾で\nハロウィンを演出！",
			itemSpriteName="shop_icon_bowl_8",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=8,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="エサ入れ9",
			titleEN="Bowl9",
			textJP="透明感のあるガラス製の\nエサ入れ。\n高級感のある一品です。",
			textEN="透明感のあるガラス製の\nエサ入れ。\n高級感のある一品です。",
			itemSpriteName="shop_icon_bowl_9",
			itemAtlasName = "Shop",
			itemPrice=30,
			addNum=9,
			category = BuyDiamondWindow.Category.Bowl
		},
		//爪とぎ
		new Item
		{
			titleJP="爪とぎ1",
			titleEN="Trimmer1",
			textJP="一般的な爪とぎ。\n使い心地はそこそこ。\n",
			textEN="一般的な爪とぎ。\n使い心地はそこそこ。\n",
			itemSpriteName="shop_icon_board_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ2",
			titleEN="Trimmer2",
			textJP="まるくなって、\n可愛くなった爪とぎ。\nインテリアとしても。",
			textEN="まるくなって、\n可愛くなった爪とぎ。\nインテリアとしても。",
			itemSpriteName="shop_icon_board_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ3",
			titleEN="Trimmer3",
			textJP="猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！\n",
			textEN="猫耳がついた爪とぎ。\n耳までしっかり爪がとげます！\n",
			itemSpriteName="shop_icon_board_3",
			itemAtlasName = "Shop",
			itemPrice=12,
			addNum=3,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ4",
			titleEN="Trimmer4",
			textJP="フレームが木になって\n高級感漂う爪とぎ。\n頑丈な作りになっている。",
			textEN="フレームが木になって\n高級感漂う爪とぎ。\n頑丈な作りになっている。",
			itemSpriteName="shop_icon_board_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ5",
			titleEN="Trimmer5",
			textJP="淵が金になった爪とぎ。\n鉄なので頑丈。\n豪華に見える。",
			textEN="淵が金になった爪とぎ。\n鉄なので頑丈。\n豪華に見える。",
			itemSpriteName="shop_icon_board_5",
			itemAtlasName = "Shop",
			itemPrice=18,
			addNum=5,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ6",
			titleEN="Trimmer6",
			textJP="リボン型爪とぎ。\n可愛いピンクで、\n女性に人気がある。",
			textEN="リボン型爪とぎ。\n可愛いピンクで、\n女性に人気がある。",
			itemSpriteName="shop_icon_board_6",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=6,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ7",
			titleEN="Trimmer7",
			textJP="足のついた爪とぎ。\nネコちゃんが下からも\n爪とぎ出来ちゃう。",
			textEN="足のついた爪とぎ。\nネコちゃんが下からも\n爪とぎ出来ちゃう。",
			itemSpriteName="shop_icon_board_7",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=7,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ8",
			titleEN="Trimmer8",
			textJP="星と虹のポップな爪とぎ。\n滑らないように\n下に滑り止めがついている。",
			textEN="星と虹のポップな爪とぎ。\n滑らないように\n下に滑り止めがついている。",
			itemSpriteName="shop_icon_board_8",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=8,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ9",
			titleEN="Trimmer9",
			textJP="フリルマットが付いた\n爪とぎ。\n可愛らしさを演出できます。",
			textEN="フリルマットが付いた\n爪とぎ。\n可愛らしさを演出できます。",
			itemSpriteName="shop_icon_board_9",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=9,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ10",
			titleEN="Trimmer10",
			textJP="がっちりした頑丈な作りの\n爪とぎ。側面部分でも\n研ぎ放題！",
			textEN="がっちりした頑丈な作りの\n爪とぎ。側面部分でも\n研ぎ放題！",
			itemSpriteName="shop_icon_board_10",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=10,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ11",
			titleEN="Trimmer11",
			textJP="ビスケット模様の爪とぎ。\n爪をとぐより側面をかじり\nに来てしまいそう。",
			textEN="ビスケット模様の爪とぎ。\n爪をとぐより側面をかじり\nに来てしまいそう。",
			itemSpriteName="shop_icon_board_11",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=11,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="爪とぎ12",
			titleEN="Trimmer12",
			textJP="四隅にロウソク型の明りが\n付いた爪とぎ。\n暗闇でも見つけられます。",
			textEN="四隅にロウソク型の明りが\n付いた爪とぎ。\n暗闇でも見つけられます。",
			itemSpriteName="shop_icon_board_12",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=12,
			category = BuyDiamondWindow.Category.Board
		},
		//床
		new Item
		{
			titleJP="床1",
			titleEN="Floor1",
			textJP="一般的なフローリング\n多少キズが目立つ\n",
			textEN="一般的なフローリング\n多少キズが目立つ\n",
			itemSpriteName="shop_icon_floor_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Floor
		},
		new Item
		{
			titleJP="床2",
			titleEN="Floor2",
			textJP="ダークブラウンの床。\n落ち着いた大人の\n雰囲気を演出してくれる。",
			textEN="ダークブラウンの床。\n落ち着いた大人の\n雰囲気を演出してくれる。",
			itemSpriteName="shop_icon_floor_2",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=2,
			category = BuyDiamondWindow.Category.Floor
		},
		new Item
		{
			titleJP="床3",
			titleEN="Floor3",
			textJP="ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？",
			textEN="ふわふわのカーペット。\nふわふわなのでねこちゃんも\n思わず床で寝ちゃうかも！？",
			itemSpriteName="shop_icon_floor_3",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=3,
			category = BuyDiamondWindow.Category.Floor
		},
		new Item
		{
			titleJP="床4",
			titleEN="Floor4",
			textJP="和の心、畳。\n落ち着きのある一時を。\n鍋や陶器との相性が最高。",
			textEN="和の心、畳。\n落ち着きのある一時を。\n鍋や陶器との相性が最高。",
			itemSpriteName="shop_icon_floor_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Floor
		},
		//カーテン
		new Item
		{
			titleJP="カーテン1",
			titleEN="Curtain1",
			textJP="標準的なカーテン。\nシンプルなデザイン。\n",
			textEN="標準的なカーテン。\nシンプルなデザイン。\n",
			itemSpriteName="shop_icon_curtain_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Curtain
		},
		new Item
		{
			titleJP="カーテン2",
			titleEN="Curtain2",
			textJP="少し大人っぽく涼しげな\n雰囲気になります。\n",
			textEN="少し大人っぽく涼しげな\n雰囲気になります。\n",
			itemSpriteName="shop_icon_curtain_2",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=2,
			category = BuyDiamondWindow.Category.Curtain
		},
		new Item
		{
			titleJP="カーテン3",
			titleEN="Curtain3",
			textJP="どんなお部屋にもぴったりな\n爽やかグリーン。\n高級感漂うデザインも。",
			textEN="どんなお部屋にもぴったりな\n爽やかグリーン。\n高級感漂うデザインも。",
			itemSpriteName="shop_icon_curtain_3",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=3,
			category = BuyDiamondWindow.Category.Curtain
		},
		new Item
		{
			titleJP="カーテン4",
			titleEN="Curtain4",
			textJP="カーテンではないけれど\n一気に和の雰囲気に！\n和室にかぎらず洋室にも♪",
			textEN="カーテンではないけれど\n一気に和の雰囲気に！\n和室にかぎらず洋室にも♪",
			itemSpriteName="shop_icon_curtain_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Curtain
		},
		new Item
		{
			titleJP="カーテン5",
			titleEN="Curtain5",
			textJP="フリルがついてかわいさUP！\n爽やかなオレンジカラーは\nお部屋を明るくするでしょう。",
			textEN="フリルがついてかわいさUP！\n爽やかなオレンジカラーは\nお部屋を明るくするでしょう。",
			itemSpriteName="shop_icon_curtain_5",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=5,
			category = BuyDiamondWindow.Category.Curtain
		},
		//エサ
		new Item
		{
			titleJP="餌1",
			titleEN="Food1",
			textJP="ごく普通のカリカリ。\n味ももちろん普通？\n",
			textEN="ごく普通のカリカリ。\n味ももちろん普通？\n",
			itemSpriteName="shop_icon_food_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Food
		},
		new Item
		{
			titleJP="餌2",
			titleEN="Food2",
			textJP="ヘルシーなササミの缶詰。\nねこちゃん達にとっては\nちょっとしたごちそう♪",
			textEN="ヘルシーなササミの缶詰。\nねこちゃん達にとっては\nちょっとしたごちそう♪",
			itemSpriteName="shop_icon_food_2",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=2,
			category = BuyDiamondWindow.Category.Food
		},
		new Item
		{
			titleJP="餌3",
			titleEN="Food3",
			textJP="一流ブリーダー愛用の\n高級キャットフード。\n味も栄養も一級品！",
			textEN="一流ブリーダー愛用の\n高級キャットフード。\n味も栄養も一級品！",
			itemSpriteName="shop_icon_food_3",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=3,
			category = BuyDiamondWindow.Category.Food
		},
		new Item
		{
			titleJP="餌4",
			titleEN="Food4",
			textJP="新鮮お魚まるまる一匹！\nこれ以上ない鮮度！\n",
			textEN="新鮮お魚まるまる一匹！\nこれ以上ない鮮度！\n",
			itemSpriteName="shop_icon_food_4",
			itemAtlasName = "Shop",
			itemPrice=12,
			addNum=4,
			category = BuyDiamondWindow.Category.Food
		},
		new Item
		{
			titleJP="餌5",
			titleEN="Food5",
			textJP="ジューシーなお肉。\n食べやすい大きさにカット\nされているので食べやすい。",
			textEN="ジューシーなお肉。\n食べやすい大きさにカット\nされているので食べやすい。",
			itemSpriteName="shop_icon_food_5",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=5,
			category = BuyDiamondWindow.Category.Food
		},
		new Item
		{
			titleJP="餌6",
			titleEN="Food6",
			textJP="欲張りなねこちゃんへ\n小魚付きキャットフード。\nかわいい旗付き！",
			textEN="欲張りなねこちゃんへ\n小魚付きキャットフード。\nかわいい旗付き！",
			itemSpriteName="shop_icon_food_6",
			itemAtlasName = "Shop",
			itemPrice=18,
			addNum=6,
			category = BuyDiamondWindow.Category.Food
		},
		new Item
		{
			titleJP="餌7",
			titleEN="Food7",
			textJP="おいしいお菓子のクッキー。\n良く見るとねこちゃんの\n形のクッキーが！",
			textEN="おいしいお菓子のクッキー。\n良く見るとねこちゃんの\n形のクッキーが！",
			itemSpriteName="shop_icon_food_7",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=7,
			category = BuyDiamondWindow.Category.Food
		},
		//壁紙
		new Item
		{
			titleJP="壁紙1",
			titleEN="Wall1",
			textJP="標準の壁。\n特徴らしい特徴はない。\n",
			textEN="標準の壁。\n特徴らしい特徴はない。\n",
			itemSpriteName="shop_icon_wall_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Wall
		},
		new Item
		{
			titleJP="壁紙2",
			titleEN="Wall2",
			textJP="ほんのりと黄色っぽい壁。\n明るい気分になれそう。\n",
			textEN="ほんのりと黄色っぽい壁。\n明るい気分になれそう。\n",
			itemSpriteName="shop_icon_wall_2",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=2,
			category = BuyDiamondWindow.Category.Wall
		},
		new Item
		{
			titleJP="壁紙3",
			titleEN="Wall3",
			textJP="壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！",
			textEN="壁一面に水玉を。\n意外とどんな家具にもマッチ！\nかわいさ重視！",
			itemSpriteName="shop_icon_wall_3",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=3,
			category = BuyDiamondWindow.Category.Wall
		},
		new Item
		{
			titleJP="壁紙4",
			titleEN="Wall4",
			textJP="やっぱり自然が一番！\n木のぬくもりが伝わってくる\n高級木目の壁。",
			textEN="やっぱり自然が一番！\n木のぬくもりが伝わってくる\n高級木目の壁。",
			itemSpriteName="shop_icon_wall_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Wall
		},
		//窓
		new Item
		{
			titleJP="窓1",
			titleEN="Window1",
			textJP="ちょうど良い大きさの窓。\n窓があるだけで部屋が明るい。\n",
			textEN="ちょうど良い大きさの窓。\n窓があるだけで部屋が明るい。\n",
			itemSpriteName="shop_icon_window_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Window
		},
		new Item
		{
			titleJP="窓2",
			titleEN="Window2",
			textJP="夜空に星。お部屋にねこちゃん。\nムーディーな雰囲気になるかも\n",
			textEN="夜空に星。お部屋にねこちゃん。\nムーディーな雰囲気になるかも\n",
			itemSpriteName="shop_icon_window_2",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=2,
			category = BuyDiamondWindow.Category.Window
		},
		new Item
		{
			titleJP="窓3",
			titleEN="Window3",
			textJP="ながめが良くなる大きな窓。\n解放感バッチリ！\n",
			textEN="ながめが良くなる大きな窓。\n解放感バッチリ！\n",
			itemSpriteName="shop_icon_window_3",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=3,
			category = BuyDiamondWindow.Category.Window
		},
		new Item
		{
			titleJP="窓4",
			titleEN="Window4",
			textJP="和室といえば障子。\n飾りのついた障子。\n破られないよう細心の注意を。",
			textEN="和室といえば障子。\n飾りのついた障子。\n破られないよう細心の注意を。",
			itemSpriteName="shop_icon_window_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Window
		},
		new Item
		{
			titleJP="窓5",
			titleEN="Window5",
			textJP="流行りのおしゃれな出窓。\nいろんなアレンジが楽しめる。\nけど、たぶんねこの寝床。",
			textEN="流行りのおしゃれな出窓。\nいろんなアレンジが楽しめる。\nけど、たぶんねこの寝床。",
			itemSpriteName="shop_icon_window_5",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=5,
			category = BuyDiamondWindow.Category.Window
		},
		//マット
		new Item
		{
			titleJP="マット1",
			titleEN="Mat1",
			textJP="ストライプがおしゃれな\nグリーンのマット。\nボウルの下に引きましょう。",
			textEN="ストライプがおしゃれな\nグリーンのマット。\nボウルの下に引きましょう。",
			itemSpriteName="shop_icon_mat_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット2",
			titleEN="Mat2",
			textJP="足もとふかふかマット。\nご飯を食べながら寝ちゃうかも\n",
			textEN="足もとふかふかマット。\nご飯を食べながら寝ちゃうかも\n",
			itemSpriteName="shop_icon_mat_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット3",
			titleEN="Mat3",
			textJP="ハートのデザインがかわいい♪\n愛らしいお部屋になります。\n",
			textEN="ハートのデザインがかわいい♪\n愛らしいお部屋になります。\n",
			itemSpriteName="shop_icon_mat_3",
			itemAtlasName = "Shop",
			itemPrice=12,
			addNum=3,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット4",
			titleEN="Mat4",
			textJP="桜をあしらった高級マット。\n床に引くにはもったいない!?\n",
			textEN="桜をあしらった高級マット。\n床に引くにはもったいない!?\n",
			itemSpriteName="shop_icon_mat_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット5",
			titleEN="Mat5",
			textJP="これでもかというくらい肉球を\nふんだんに使いました。\nねこらしさではダントツ。",
			textEN="これでもかというくらい肉球を\nふんだんに使いました。\nねこらしさではダントツ。",
			itemSpriteName="shop_icon_mat_5",
			itemAtlasName = "Shop",
			itemPrice=18,
			addNum=5,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット6",
			titleEN="Mat6",
			textJP="大きなリボンの形のマット。\n滑り止めもついて安全性抜群！\n",
			textEN="大きなリボンの形のマット。\n滑り止めもついて安全性抜群！\n",
			itemSpriteName="shop_icon_mat_6",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=6,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット7",
			titleEN="Mat7",
			textJP="高級感のある編み込みマット。\n通気性も良いので、\n夏のベッドにもなります♪",
			textEN="高級感のある編み込みマット。\n通気性も良いので、\n夏のベッドにもなります♪",
			itemSpriteName="shop_icon_mat_7",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=7,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット8",
			titleEN="Mat8",
			textJP="肌触りの良いピンクのマット。\nフリルで可愛らしさを演出♪\n",
			textEN="肌触りの良いピンクのマット。\nフリルで可愛らしさを演出♪\n",
			itemSpriteName="shop_icon_mat_8",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=8,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="マット9",
			titleEN="Mat9",
			textJP="ゴシック仕様のマット。\nフリル部分はネコちゃんも\n引っ掻きたくなります♪",
			textEN="ゴシック仕様のマット。\nフリル部分はネコちゃんも\n引っ掻きたくなります♪",
			itemSpriteName="shop_icon_mat_9",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=9,
			category = BuyDiamondWindow.Category.Mat
		},
		//スタンド
		new Item
		{
			titleJP="スタンド1",
			titleEN="Stand1",
			textJP="一般的なおもちゃの\nスタンド。オモチャと\nセットで使用できる。",
			textEN="一般的なおもちゃの\nスタンド。オモチャと\nセットで使用できる。",
			itemSpriteName="shop_icon_dangle_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド2",
			titleEN="Stand2",
			textJP="青色になったスタンド。\nプラスチック製で、\n他の家具にも合わせやすい！",
			textEN="青色になったスタンド。\nプラスチック製で、\n他の家具にも合わせやすい！",
			itemSpriteName="shop_icon_dangle_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド3",
			titleEN="Stand3",
			textJP="爪とぎ機能がつき、\n機能性にも特化した\nスタンド。",
			textEN="爪とぎ機能がつき、\n機能性にも特化した\nスタンド。",
			itemSpriteName="shop_icon_dangle_3",
			itemAtlasName = "Shop",
			itemPrice=12,
			addNum=3,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド4",
			titleEN="Stand4",
			textJP="竹製のスタンド。\n中に重りが入っており、\n倒れにくい。",
			textEN="竹製のスタンド。\n中に重りが入っており、\n倒れにくい。",
			itemSpriteName="shop_icon_dangle_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド5",
			titleEN="Stand5",
			textJP="星がついたスタンド。\nジャンプすれば星にも\n届くかも…",
			textEN="星がついたスタンド。\nジャンプすれば星にも\n届くかも…",
			itemSpriteName="shop_icon_dangle_5",
			itemAtlasName = "Shop",
			itemPrice=18,
			addNum=5,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド6",
			titleEN="Stand6",
			textJP="フリルがついたピンクの\n可愛らしいスタンド。\n布部分は肌触り抜群！",
			textEN="フリルがついたピンクの\n可愛らしいスタンド。\n布部分は肌触り抜群！",
			itemSpriteName="shop_icon_dangle_6",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=6,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド7",
			titleEN="Stand7",
			textJP="通気性の良い\n編み込みスタンド。\n爪とぎも出来ちゃう！",
			textEN="通気性の良い\n編み込みスタンド。\n爪とぎも出来ちゃう！",
			itemSpriteName="shop_icon_dangle_7",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=7,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド8",
			titleEN="Stand8",
			textJP="お墓モチーフのハロウィン\nスタンド。\n夜には火の玉が…？",
			textEN="お墓モチーフのハロウィン\nスタンド。\n夜には火の玉が…？",
			itemSpriteName="shop_icon_dangle_8",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=8,
			category = BuyDiamondWindow.Category.Dangle
		},
		new Item
		{
			titleJP="スタンド9",
			titleEN="Stand9",
			textJP="木で出来た和風スタンド。\n咲きかけの花から良い\n香りがします♪",
			textEN="木で出来た和風スタンド。\n咲きかけの花から良い\n香りがします♪",
			itemSpriteName="shop_icon_dangle_9",
			itemAtlasName = "Shop",
			itemPrice=30,
			addNum=9,
			category = BuyDiamondWindow.Category.Dangle
		},
		//オモチャ
		new Item
		{
			titleJP="オモチャ1",
			titleEN="Toy1",
			textJP="一般的なオモチャ。\nスタンドとセットで\n使用できる。",
			textEN="一般的なオモチャ。\nスタンドとセットで\n使用できる。",
			itemSpriteName="shop_icon_toy_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ2",
			titleEN="Toy2",
			textJP="やわらかい布で出来た\nオモチャ。\nつかみやすい。",
			textEN="やわらかい布で出来た\nオモチャ。\nつかみやすい。",
			itemSpriteName="shop_icon_toy_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ3",
			titleEN="Toy3",
			textJP="あの憎きネズミ型の\nオモチャ。\nネコちゃんも夢中！",
			textEN="あの憎きネズミ型の\nオモチャ。\nネコちゃんも夢中！",
			itemSpriteName="shop_icon_toy_3",
			itemAtlasName = "Shop",
			itemPrice=12,
			addNum=3,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ4",
			titleEN="Toy4",
			textJP="鮮やかな毬のオモチャ。\n思わずけりけり\nしたくなる逸品！",
			textEN="鮮やかな毬のオモチャ。\n思わずけりけり\nしたくなる逸品！",
			itemSpriteName="shop_icon_toy_4",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=4,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ5",
			titleEN="Toy5",
			textJP="星のクッション型\nオモチャ。角につかまって\nぶら下がれる。",
			textEN="星のクッション型\nオモチャ。角につかまって\nぶら下がれる。",
			itemSpriteName="shop_icon_toy_5",
			itemAtlasName = "Shop",
			itemPrice=18,
			addNum=5,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ6",
			titleEN="Toy6",
			textJP="フリルのついたオモチャ。\n中にボールが入っていて\n機能も充実♪",
			textEN="フリルのついたオモチャ。\n中にボールが入っていて\n機能も充実♪",
			itemSpriteName="shop_icon_toy_6",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=6,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ7",
			titleEN="Toy7",
			textJP="電動型のオモチャ。\nしっぽの部分を引っ張ると\nブルブル震えます！",
			textEN="電動型のオモチャ。\nしっぽの部分を引っ張ると\nブルブル震えます！",
			itemSpriteName="shop_icon_toy_7",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=7,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ8",
			titleEN="Toy8",
			textJP="黒いクモ型のオモチャ。\nゴム製なので足の部分も\n丈夫に出来てます♪",
			textEN="黒いクモ型のオモチャ。\nゴム製なので足の部分も\n丈夫に出来てます♪",
			itemSpriteName="shop_icon_toy_8",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=8,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="オモチャ9",
			titleEN="Toy9",
			textJP="和風の鈴付きオモチャ。\n触る度に鈴が鳴るので\nネコちゃんも大興奮！",
			textEN="和風の鈴付きオモチャ。\n触る度に鈴が鳴るので\nネコちゃんも大興奮！",
			itemSpriteName="shop_icon_toy_9",
			itemAtlasName = "Shop",
			itemPrice=30,
			addNum=9,
			category = BuyDiamondWindow.Category.Toy
		},
		//イベント商店　ライフ回復インテリア
		new Item
		{
			titleJP="切り株ボード",
			titleEN="切り株ボード",
			textJP="切り株風爪とぎ。\nナチュラル家具として。\n",
			textEN="切り株風爪とぎ。\nナチュラル家具として。\n",
			itemSpriteName="shop_icon_board_13",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=25,
			addNum=13,
			category = BuyDiamondWindow.Category.Board
		},
		new Item
		{
			titleJP="ヤシの実ボール",
			titleEN="ヤシの実ボール",
			textJP="ヒトデがひっついたヤシの実。\n南国の雰囲気を味わえる。\n",
			textEN="ヒトデがひっついたヤシの実。\n南国の雰囲気を味わえる。\n",
			itemSpriteName="shop_icon_bowl_10",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=20,
			addNum=10,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="台付きボール",
			titleEN="台付きボール",
			textJP="ちょっとレトロなエサ入れ。\n固定されているので\n動きにくくて食べやすい。",
			textEN="ちょっとレトロなエサ入れ。\n固定されているので\n動きにくくて食べやすい。",
			itemSpriteName="shop_icon_bowl_11",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=20,
			addNum=11,
			category = BuyDiamondWindow.Category.Bowl
		},
		new Item
		{
			titleJP="ライトスタンド",
			titleEN="ライトスタンド",
			textJP="オレンジ色のライト。\nお部屋の明かりに。\n",
			textEN="オレンジ色のライト。\nお部屋の明かりに。\n",
			itemSpriteName="shop_icon_dangle_10",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=15,
			addNum=10,
			category = BuyDiamondWindow.Category.Dangle
		},
		//イベント商店　ライフ回復消耗品
		new Item
		{
			titleJP="ハートのおやつ",
			titleEN="ハートのおやつ",
			textJP="赤くてかわいいおやつ。\n詰め合わせにネコちゃん\n大興奮！",
			textEN="赤くてかわいいおやつ。\n詰め合わせにネコちゃん\n大興奮！",
			itemSpriteName="shop_icon_food_8",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=20,
			addNum=8,
			category = BuyDiamondWindow.Category.Food
		},
		new Item
		{
			titleJP="チーズのおやつ",
			titleEN="チーズのおやつ",
			textJP="チーズおやつ。\n一度食べ始めると\n止められない。",
			textEN="チーズおやつ。\n一度食べ始めると\n止められない。",
			itemSpriteName="shop_icon_food_9",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=20,
			addNum=9,
			category = BuyDiamondWindow.Category.Food
		},
		//イベント商店　手数回復アイテム
		new Item
		{
			titleJP="パンダのマット",
			titleEN="パンダのマット",
			textJP="動物園で圧倒的人気の\nパンダのマット。\n",
			textEN="動物園で圧倒的人気の\nパンダのマット。\n",
			itemSpriteName="shop_icon_mat_10",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=20,
			addNum=10,
			category = BuyDiamondWindow.Category.Mat
		},
		new Item
		{
			titleJP="ネズミ入り靴下のおもちゃ",
			titleEN="ネズミ入り靴下のおもちゃ",
			textJP="靴下に入ったネズミの\nオモチャ。ネズミがこんな\n姿になっちゃいました！",
			textEN="靴下に入ったネズミの\nオモチャ。ネズミがこんな\n姿になっちゃいました！",
			itemSpriteName="shop_icon_toy_10",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=10,
			addNum=10,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="殻付きひよこのおもちゃ",
			titleEN="殻付きひよこのおもちゃ",
			textJP="ひよこのオモチャ。\n丸くてかわいいひよこを\n眺めるもよし！",
			textEN="ひよこのオモチャ。\n丸くてかわいいひよこを\n眺めるもよし！",
			itemSpriteName="shop_icon_toy_11",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=10,
			addNum=11,
			category = BuyDiamondWindow.Category.Toy
		},
		new Item
		{
			titleJP="ショートケーキのおもちゃ",
			titleEN="ショートケーキのおもちゃ",
			textJP="とってもおいしそうな\nケーキのオモチャ。\n思わず食べちゃいそう。",
			textEN="とってもおいしそうな\nケーキのオモチャ。\n思わず食べちゃいそう。",
			itemSpriteName="shop_icon_toy_12",
			itemAtlasName = "Shop",
			currency = CurrencyType.EventCoin,
			itemPrice=10,
			addNum=12,
			category = BuyDiamondWindow.Category.Toy
		},
		//ショップアップデート(ボール)
		new Item
		{
			titleJP="Ball1",
			titleEN=string.Empty,
			textJP="カラフルなかわいいボール。\nそこそこ跳ねる。\n",
			textEN="カラフルなかわいいボール。\nそこそこ跳ねる。\n",
			itemSpriteName="shop_icon_ball_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Ball
		},
		new Item
		{
			titleJP="Ball2",
			titleEN=string.Empty,
			textJP="ネコのマークがワンポイント。\n元気よく遊べそう！\n",
			textEN="ネコのマークがワンポイント。\n元気よく遊べそう！\n",
			itemSpriteName="shop_icon_ball_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Ball
		},
		new Item
		{
			titleJP="Ball3",
			titleEN=string.Empty,
			textJP="定番のネズミのおもちゃ。\n食いつきよさそう！\n",
			textEN="定番のネズミのおもちゃ。\n食いつきよさそう！\n",
			itemSpriteName="shop_icon_ball_3",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=3,
			category = BuyDiamondWindow.Category.Ball
		},
		new Item
		{
			titleJP="Ball4",
			titleEN=string.Empty,
			textJP="もこもこの毛糸のボール。\nじゃれるのに丁度よさそう。\n",
			textEN="もこもこの毛糸のボール。\nじゃれるのに丁度よさそう。\n",
			itemSpriteName="shop_icon_ball_4",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=4,
			category = BuyDiamondWindow.Category.Ball
		},
		new Item
		{
			titleJP="Ball5",
			titleEN=string.Empty,
			textJP="和柄のおもちゃ。\n部屋のインテリアにもどうぞ。\n",
			textEN="和柄のおもちゃ。\n部屋のインテリアにもどうぞ。\n",
			itemSpriteName="shop_icon_ball_5",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=5,
			category = BuyDiamondWindow.Category.Ball
		},
		//ショップアップデート(スタンド)
		new Item
		{
			titleJP="Stand1",
			titleEN=string.Empty,
			textJP="星型のカラフルなおもちゃ。\nお部屋も可愛くなりそう。\n",
			textEN="星型のカラフルなおもちゃ。\nお部屋も可愛くなりそう。\n",
			itemSpriteName="shop_icon_toy_s_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Stand
		},
		new Item
		{
			titleJP="Stand2",
			titleEN=string.Empty,
			textJP="ネコの手のおもちゃ。\nぷにぷに肉球がイイ感じ。\n",
			textEN="ネコの手のおもちゃ。\nぷにぷに肉球がイイ感じ。\n",
			itemSpriteName="shop_icon_toy_s_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Stand
		},
		new Item
		{
			titleJP="Stand3",
			titleEN=string.Empty,
			textJP="もこもこ綿毛のおもちゃ。\nふわふわしていて、\n触り心地良い。",
			textEN="もこもこ綿毛のおもちゃ。\nふわふわしていて、\n触り心地良い。",
			itemSpriteName="shop_icon_toy_s_3",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=3,
			category = BuyDiamondWindow.Category.Stand
		},
		new Item
		{
			titleJP="Stand4",
			titleEN=string.Empty,
			textJP="毛糸のねずみのおもちゃ。\n元気よくネコパンチできそう！\n",
			textEN="毛糸のねずみのおもちゃ。\n元気よくネコパンチできそう！\n",
			itemSpriteName="shop_icon_toy_s_4",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=4,
			category = BuyDiamondWindow.Category.Stand
		},
		new Item
		{
			titleJP="Stand5",
			titleEN=string.Empty,
			textJP="きれいな和柄のリボン。\n部屋の雰囲気が変わる！\n",
			textEN="きれいな和柄のリボン。\n部屋の雰囲気が変わる！\n",
			itemSpriteName="shop_icon_toy_s_5",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=5,
			category = BuyDiamondWindow.Category.Stand
		},
		//ショップアップデート(ソファ)
		new Item
		{
			titleJP="Sofa1",
			titleEN=string.Empty,
			textJP="普通のソファ。\nそこそこの座り心地。\n",
			textEN="普通のソファ。\nそこそこの座り心地。\n",
			itemSpriteName="shop_icon_sofa_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Sofa
		},
		new Item
		{
			titleJP="Sofa2",
			titleEN=string.Empty,
			textJP="四角の水玉のソファ。\nちょっと広めに座れそう。\n",
			textEN="四角の水玉のソファ。\nちょっと広めに座れそう。\n",
			itemSpriteName="shop_icon_sofa_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Sofa
		},
		new Item
		{
			titleJP="Sofa3",
			titleEN=string.Empty,
			textJP="ネコ型のソファ。\n囲いがあって寝るのにも\n丁度いい感じ。",
			textEN="ネコ型のソファ。\n囲いがあって寝るのにも\n丁度いい感じ。",
			itemSpriteName="shop_icon_sofa_3",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=3,
			category = BuyDiamondWindow.Category.Sofa
		},
		new Item
		{
			titleJP="Sofa4",
			titleEN=string.Empty,
			textJP="もこもこ羊のソファ。\nふかふかで寝心地は最高。\n",
			textEN="もこもこ羊のソファ。\nふかふかで寝心地は最高。\n",
			itemSpriteName="shop_icon_sofa_4",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=4,
			category = BuyDiamondWindow.Category.Sofa
		},
		new Item
		{
			titleJP="Sofa5",
			titleEN=string.Empty,
			textJP="花型のソファ。\nインテリアに\n丁度良さそうな形！",
			textEN="花型のソファ。\nインテリアに\n丁度良さそうな形！",
			itemSpriteName="shop_icon_sofa_5",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=5,
			category = BuyDiamondWindow.Category.Sofa
		},
		//ショップアップデート(滑り台)
		new Item
		{
			titleJP="Slide1",
			titleEN=string.Empty,
			textJP="普通の滑り台。\nネコの手マークがイイ感じ。\n",
			textEN="普通の滑り台。\nネコの手マークがイイ感じ。\n",
			itemSpriteName="shop_icon_slide_1",
			itemAtlasName = "Shop",
			itemPrice=5,
			addNum=1,
			category = BuyDiamondWindow.Category.Slide
		},
		new Item
		{
			titleJP="Slide2",
			titleEN=string.Empty,
			textJP="角がある滑り台。\nちょっと早く滑れそう。\n",
			textEN="角がある滑り台。\nちょっと早く滑れそう。\n",
			itemSpriteName="shop_icon_slide_2",
			itemAtlasName = "Shop",
			itemPrice=10,
			addNum=2,
			category = BuyDiamondWindow.Category.Slide
		},
		new Item
		{
			titleJP="Slide3",
			titleEN=string.Empty,
			textJP="ネコ型滑り台。\n舌をぺろっと出ていて\n可愛らしい。",
			textEN="ネコ型滑り台。\n舌をぺろっと出ていて\n可愛らしい。",
			itemSpriteName="shop_icon_slide_3",
			itemAtlasName = "Shop",
			itemPrice=15,
			addNum=3,
			category = BuyDiamondWindow.Category.Slide
		},
		new Item
		{
			titleJP="Slide4",
			titleEN=string.Empty,
			textJP="ナチュラルな滑り台。\n自然あふれる感じ。\nリラックスできそう。",
			textEN="ナチュラルな滑り台。\n自然あふれる感じ。\nリラックスできそう。",
			itemSpriteName="shop_icon_slide_4",
			itemAtlasName = "Shop",
			itemPrice=20,
			addNum=4,
			category = BuyDiamondWindow.Category.Slide
		},
		new Item
		{
			titleJP="Slide5",
			titleEN=string.Empty,
			textJP="高級感あふれる漆の滑り台。\n部屋の雰囲気が\nガラっと変わる。",
			textEN="高級感あふれる漆の滑り台。\n部屋の雰囲気が\nガラっと変わる。",
			itemSpriteName="shop_icon_slide_5",
			itemAtlasName = "Shop",
			itemPrice=25,
			addNum=5,
			category = BuyDiamondWindow.Category.Slide
		},
		new Item
		{
			titleJP="MAX",
			titleEN="MAX",
			textJP="ダミー",
			textEN="ダミー",
			itemSpriteName="diamond",
			itemAtlasName = string.Empty,
			itemPrice=100,
			addNum=1,
			category = BuyDiamondWindow.Category.None
		},
	};
	#endregion

	#region　商品リストインデックス
	public enum ItemType : int
	{
		ContinueTicket = 0,
		LifeUp=1,
		Hammer=2,
		Rainbow=3,
		LifeLimitPlus=4,
		Slow=5,
		Bomb=6,
		Cross=7,
		StagePlayUnlock=8,
		EventContinueTicket=9,
		HammerOne = 10,
		RainbowOne=11,
		SlowOne=12,
		BombOne=13,
		CrossOne=14,
		MovePlus = 15,
		Shuffle = 16,
		Skill = 17,
		Exchange = 18,
		DressUpGacha = 19,
		DressCapacity = 20,
		CatCapacity2 = 21,
		CatCapacity3 = 22,
		CatCapacity4 = 23,
		CatCapacity5 = 24,
		CatCapacity6 = 25,
		CatCapacity7 = 26,
		CatCapacity8 = 27,
		CatCapacity9 = 28,
		CatCapacity10 = 29,
		CatCapacity11 = 30,
		CatCapacity12 = 31,
		BabyCapacity = 32,
		CouplingShortening = 33,
		Cat22 = 34,
		Bed1 = 35,
		Bed2 = 36,
		Bed3 = 37,
		Bed4 = 38,
		Bed5 = 39,
		Bed6 = 40,
		Bed7 = 41,
		Bed8 = 42,
		Bed9 = 43,
		Bed10 = 44,
		Bed11 = 45,
		Bowl1 = 46,
		Bowl2 = 47,
		Bowl3 = 48,
		Bowl4 = 49,
		Bowl5 = 50,
		Bowl6 = 51,
		Bowl7 = 52,
		Bowl8 = 53,
		Bowl9 = 54,
		Board1 = 55,
		Board2 = 56,
		Board3 = 57,
		Board4 = 58,
		Board5 = 59,
		Board6 = 60,
		Board7 = 61,
		Board8 = 62,
		Board9 = 63,
		Board10 = 64,
		Board11 = 65,
		Board12 = 66,
		Floor1 = 67,
		Floor2 = 68,
		Floor3 = 69,
		Floor4 = 70,
		Curtain1 = 71,
		Curtain2 = 72,
		Curtain3 = 73,
		Curtain4 = 74,
		Curtain5 = 75,
		Food1 = 76,
		Food2 = 77,
		Food3 = 78,
		Food4 = 79,
		Food5 = 80,
		Food6 = 81,
		Food7 = 82,
		Wall1 = 83,
		Wall2 = 84,
		Wall3 = 85,
		Wall4 = 86,
		Window1 = 87,
		Window2 = 88,
		Window3 = 89,
		Window4 = 90,
		Window5 = 91,
		Mat1 = 92,
		Mat2 = 93,
		Mat3 = 94,
		Mat4 = 95,
		Mat5 = 96,
		Mat6 = 97,
		Mat7 = 98,
		Mat8 = 99,
		Mat9 = 100,
		Dangle1 = 101,
		Dangle2 = 102,
		Dangle3 = 103,
		Dangle4 = 104,
		Dangle5 = 105,
		Dangle6 = 106,
		Dangle7 = 107,
		Dangle8 = 108,
		Dangle9 = 109,
		Toy1 = 110,
		Toy2 = 111,
		Toy3 = 112,
		Toy4 = 113,
		Toy5 = 114,
		Toy6 = 115,
		Toy7 = 116,
		Toy8 = 117,
		Toy9 = 118,
		EventShop1 = 119,
		EventShop2 = 120,
		EventShop3 = 121,
		EventShop4 = 122,
		EventShop5 = 123,
		EventShop6 = 124,
		EventShop7 = 125,
		EventShop8 = 126,
		EventShop9 = 127,
		EventShop10 = 128,
		Ball1 = 129,
		Ball2 = 130,
		Ball3 = 131,
		Ball4 = 132,
		Ball5 = 133,
		Stand1 = 134,
		Stand2 = 135,
		Stand3 = 136,
		Stand4 = 137,
		Stand5 = 138,
		Sofa1 = 139,
		Sofa2 = 140,
		Sofa3 = 141,
		Sofa4 = 142,
		Sofa5 = 143,
		Slide1 = 144,
		Slide2 = 145,
		Slide3 = 146,
		Slide4 = 147,
		Slide5 = 148,
		Max=149,

	};
	#endregion

	#region 商品情報
	/// <summary>
	/// 商品情報.
	/// </summary>
	[System.Serializable()]
	public class Item
	{
		public string titleJP;
		public string titleEN;
		public string textJP;
		public string textEN;
		public string itemSpriteName;
		public string itemAtlasName;
		public CurrencyType currency;
		public int itemPrice;
		public int addNum;
		public BuyDiamondWindow.Category category;

	}
	/// <summary>
	/// ゲーム内の通貨タイプ.
	/// </summary>
	public enum CurrencyType
	{
		Diamond,
		Coin,
		EventCoin,
	};
	#endregion

	public List<CallMethod> buySccessMethodList = new List<CallMethod>();
	public List<CallMethod> buyFailureEventCoinMethodList = new List<CallMethod>();

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
		if (onClickFlag)
		{
			OpenBuyWindow();
		}
	}

	public void OpenBuyWindow()
	{
		int num = (int)itemType;

		buyDiamondWindow.itemNo = num;

		buyDiamondWindow.buySccessMethodList.Clear();
		buyDiamondWindow.buySccessMethodList.Add(new CallMethod(this.gameObject, "BuySccessItem", string.Empty));
		for (int i = 0, max = buySccessMethodList.Count; i < max; i++)
		{
			if (buySccessMethodList[i] == null)
				continue;
			buyDiamondWindow.buySccessMethodList.Add(buySccessMethodList[i]);
		}

		buyDiamondWindow.buyFailureEventCoinMethodList.Clear();
		for (int i = 0, max = buyFailureEventCoinMethodList.Count; i < max; i++)
		{
			if (buyFailureEventCoinMethodList[i] == null)
				continue;
			buyDiamondWindow.buyFailureEventCoinMethodList.Add(buyFailureEventCoinMethodList[i]);
		}

		SetAtlas(itemList[num], buyDiamondWindow.itemSprite);
		buyDiamondWindow.titleJp = itemList[num].titleJP;
		buyDiamondWindow.titleEn = itemList[num].titleEN;
		buyDiamondWindow.itemSprite.spriteName = itemList[num].itemSpriteName;
		buyDiamondWindow.textJp = itemList[num].textJP;
		buyDiamondWindow.textEn = itemList[num].textEN;
		buyDiamondWindow.itemPrise = itemList[num].itemPrice;
		buyDiamondWindow.directFlag = directFlag;
		buyDiamondWindow.faceBookFlag = faceBookFlag;
		buyDiamondWindow.currency = itemList[num].currency;

		if (immediateFlag)
		{
			buyDiamondWindow.BuyStart();
		}
		else
		{
			buyDiamondWindow.Open();
		}
	}

	public static void SetAtlas(Item item, UISprite sprite)
	{
		if (item.itemAtlasName == "Shop")
		{
			//ショップ用
			sprite.atlas = MainManager.instance.catAtlasList.shopAtlas;
		}
		else if (item.itemAtlasName == "Animetion")
		{
			sprite.atlas = MainManager.instance.catAtlasList.animetionAtlas;
		}
		else if (item.category == BuyDiamondWindow.Category.Cat)
		{
			//ネコちゃん用
			UIAtlas atlas = MainManager.instance.catAtlasList.GetAtlas(item.addNum);
			if (atlas != null)
			{
				sprite.atlas = atlas;
			}
		}
		else
		{
			//通常時用
			sprite.atlas = MainManager.instance.catAtlasList.normalSprite.atlas;
		}
	}

	public void BuySccessItem()
	{
		BuySccessItem(itemType);
		SaveData.instance.Save();
	}

	public void BuySccessItem(ItemType itemType)
	{
		int num = (int)itemType;

		//アイテムリストからタイプを参考に、商品を追加する。
		int afterNum = AddItem(itemList[num].category, itemList[num].addNum);
		int currency = GetCurrencyNum(itemList[num].currency);
		int currencryItemId = GetCurrencyItemId(itemList[num].currency);
		int itemCategory = (int)itemList[(int)GetItemType(itemType)].category;
		int usePointFlag = 0;

		if (itemType != ItemType.StagePlayUnlock
			&& itemType != ItemType.CouplingShortening)
		{
			if (itemType == ItemType.DressUpGacha)
			{
				if (GachaTest.TicketUseDress)
					usePointFlag = 1;
			}

			//ユーザーアイテムデータを送信
			BuyDiamondWindow.SendUserItemsData(itemCategory, currencryItemId, usePointFlag, itemList[num].addNum, (afterNum - itemList[num].addNum), afterNum, itemList[num].itemPrice, (currency + itemList[num].itemPrice), currency);
		}
	}

	/// <summary>
	/// 現在の通貨指定
	/// </summary>
	/// <param name="currencyType">通貨タイプ</param>
	private int GetCurrencyNum(CurrencyType currencyType)
	{
		switch (currencyType)
		{
			case CurrencyType.Diamond:

				return SaveData.instance.data.diamondPoint;



			case CurrencyType.Coin:
				return SaveData.instance.data.coinNum;


			case CurrencyType.EventCoin:
				return SaveData.instance.data.eventCoinNum;


		}
		return 0;
	}

	/// <summary>
	/// 現在の通貨指定
	/// </summary>
	/// <param name="currencyType">通貨タイプ</param>
	private int GetCurrencyItemId(CurrencyType currencyType)
	{
		switch (currencyType)
		{
			case CurrencyType.Diamond:

				return 0;
			case CurrencyType.Coin:
				return 4;
			case CurrencyType.EventCoin:
				return 5;

		}
		return 0;
	}

	private ItemType GetItemType(ItemType itemType)
	{
		if (itemType == ItemType.ContinueTicket)
		{
			if (StageData.EndlessEventFlag || StageData.EventTicketFlag || WorldManager.worldMode == WorldManager.Mode.Event1)
			{
				return ItemType.EventContinueTicket;
			}
		}

		return itemType;

	}

	private void BuySuccessCoupling(int itemNo)
	{
		int cat1 = -1;
		int cat2 = -1;
		if (SaveData.instance.couplingCatList != null && SaveData.instance.couplingCatList.Count >= 2)
		{
			cat1 = SaveData.instance.couplingCatList[0].catNo;
			cat2 = SaveData.instance.couplingCatList[1].catNo;
		}
		BuyDiamondWindow.SendUserItemsData((int)itemList[itemNo].category, 0, 0, itemList[itemNo].addNum, cat1, cat2,itemList[itemNo].itemPrice, (SaveData.instance.data.diamondPoint + itemList[itemNo].itemPrice), SaveData.instance.data.diamondPoint);
		SaveData.instance.InitCouplingCat();
	}

	/// <summary>
	/// アイテム追加.
	/// </summary>
	public int AddItem(BuyDiamondWindow.Category category, int addNum)
	{
		int num = -1;

		switch (category)
		{
			case BuyDiamondWindow.Category.ContinueTicket:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.continuePoint += addNum;

				break;

			case BuyDiamondWindow.Category.EventContinueTicket:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.eventContinueTicket += addNum;
				break;
			case BuyDiamondWindow.Category.LifeUp:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.chancePoint += addNum;

				break;

			case BuyDiamondWindow.Category.Hammer:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.hammerPoint += addNum;

				break;

			case BuyDiamondWindow.Category.Rainbow:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.rainbowPoint += addNum;

				break;

			case BuyDiamondWindow.Category.LifeLimitPlus:

				SaveData.instance.data.addChance += addNum;
				SaveData.instance.data.chancePoint += addNum;
				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.addChance;

				break;

			case BuyDiamondWindow.Category.Slow:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.slowPoint += addNum;

				break;

			case BuyDiamondWindow.Category.Bomb:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.bombPoint += addNum;

				break;

			case BuyDiamondWindow.Category.Cross:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.crossPoint += addNum;

				break;

			case BuyDiamondWindow.Category.MovePlus:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(7);
				num = SaveData.instance.data.movePlus += addNum;

				break;

			case BuyDiamondWindow.Category.CatCapacity:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(6);
				if (SceneManager.GetActiveScene().name == "Cage")
				{
					CageManager.CheckAchieveCatCapacityFlag = true;
				}

				num = SaveData.instance.data.catCapacityCurrent += addNum;

				break;

			case BuyDiamondWindow.Category.Shuffle:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(6);

				num = SaveData.instance.data.shuffleNum += addNum;

				break;

			case BuyDiamondWindow.Category.Exchange:

				//金額をAppsFlyerのデータに入れる。
				eeafSetting.CPA(6);

				num = SaveData.instance.data.exchangeNum += addNum;

				break;


			case BuyDiamondWindow.Category.BabyCatCapacity:

				num = SaveData.instance.data.babyCatCapacityCurrent += addNum;

				break;

			case BuyDiamondWindow.Category.CouplingShortening:

				BuySuccessCoupling((int)itemType);
				break;

			case BuyDiamondWindow.Category.Cat:
			case BuyDiamondWindow.Category.Bed:
			case BuyDiamondWindow.Category.Bowl:
			case BuyDiamondWindow.Category.Board:
			case BuyDiamondWindow.Category.Floor:
			case BuyDiamondWindow.Category.Curtain:
			case BuyDiamondWindow.Category.Food:
			case BuyDiamondWindow.Category.Wall:
			case BuyDiamondWindow.Category.Window:
			case BuyDiamondWindow.Category.Mat:
			case BuyDiamondWindow.Category.Dangle:
			case BuyDiamondWindow.Category.Toy:
			case BuyDiamondWindow.Category.Ball:
			case BuyDiamondWindow.Category.Stand:
			case BuyDiamondWindow.Category.Sofa:
			case BuyDiamondWindow.Category.Slide:

				//カテゴリはガチャタイプから算出。
				ORMAccess.CategoryType catType = ((ORMAccess.CategoryType)((int)category - 41 + 1));

				//金額をAppsFlyerのデータに入れる。
				SaveData.instance.SendGetCatData(addNum, 0, 0, catType);
				eeafSetting.CPA(8);

				num = SaveData.instance.oRMAccess.InsertDataItem(catType, addNum, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Waiting);
				break;

			case BuyDiamondWindow.Category.StageUnlock:


				int num2 = (int)itemType;

				int addPLusUnlockNum = 15;

				if (SaveData.instance.data.playLockStage == 35)
				{
					addPLusUnlockNum = 25;
				}

				SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Diamond);

				BuyDiamondWindow.SendUserItemsData((int)itemList[num2].category, 0, 0, addPLusUnlockNum, SaveData.instance.data.playLockStage, (SaveData.instance.data.playLockStage + addPLusUnlockNum), itemList[num2].itemPrice, (SaveData.instance.data.diamondPoint + itemList[num2].itemPrice), SaveData.instance.data.diamondPoint);


				break;

			case BuyDiamondWindow.Category.DressCapacity:
				num = SaveData.instance.data.dressCapacity += addNum;
				break;

			case BuyDiamondWindow.Category.DressGachaTicket:
				SaveData.instance.data.dressGachaTicket += addNum;
				break;

			case BuyDiamondWindow.Category.Diamond:
				num = SaveData.instance.data.diamondPoint += addNum;
				break;
			case BuyDiamondWindow.Category.Coin:
				num = SaveData.instance.data.coinNum += addNum;
				break;
		}
		return num;
	}

	/// <summary>
	/// 所持数取得.
	/// </summary>
	static public int GetItemPossession(ItemType itemType)
	{

		switch (itemType)
		{
			case ItemType.Bomb:

				return SaveData.instance.data.bombPoint;

			case ItemType.ContinueTicket:

				return SaveData.instance.data.continuePoint;

			case ItemType.EventContinueTicket:

				return SaveData.instance.data.eventContinueTicket;
			case ItemType.Cross:

				return SaveData.instance.data.crossPoint;

			case ItemType.Hammer:

				return SaveData.instance.data.hammerPoint;

			case ItemType.LifeLimitPlus:

				return (SaveData.instance.data.addChance + 5);

			case ItemType.LifeUp:

				return SaveData.instance.data.chancePoint;

			case ItemType.Rainbow:

				return SaveData.instance.data.rainbowPoint;

			case ItemType.Slow:

				return SaveData.instance.data.slowPoint;
		}

		return -1;
	}

	/// <summary>
	/// 購買ボタン用テキスト取得.
	/// </summary>
	static public string GetPriceButtonText(ItemType itemType, CurrencyType currency)
	{
		string currencyNameJap = GetCurrencyName(currency, true);
		string currencyNameEn = GetCurrencyName(currency, false);
		if (MainManager.instance.GetLanguageIsJapanese(true))
		{
			return currencyNameJap + GetPrice(itemType) + PriceJP2;
		}
		else
		{
			return GetPrice(itemType) + " " + currencyNameEn;
		}
	}

	/// <summary>
	/// 通貨名取得.
	/// </summary>
	static public string GetCurrencyName(CurrencyType currency,bool japanese)
	{
		switch (currency)
		{
			case CurrencyType.Diamond:
				return japanese ? "ネコ缶" : "Cat food";
			case CurrencyType.Coin:
				return japanese ? "コイン" : "Coin";
			case CurrencyType.EventCoin:
				return japanese ? "小判" : "Koban";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// 価格取得.
	/// </summary>
	static public int GetPrice(ItemType itemType)
	{
		return itemList[(int)itemType].itemPrice;
	}

	/// <summary>
	/// 説明文章取得.
	/// </summary>
	static public string GetDescriptionText(ItemType itemType)
	{
		if (MainManager.instance.GetLanguageIsJapanese(false))
		{
			return itemList[(int)itemType].textJP;
		}
		else
		{
			return itemList[(int)itemType].textEN;
		}
	}

	/// <summary>
	/// 説明文章取得し改行を取って返す.
	/// </summary>
	static public string GetDescriptionTextNonNewLine(ItemType itemType)
	{
		if (MainManager.instance.GetLanguageIsJapanese(false))
		{
			return itemList[(int)itemType].textJP.Replace("\n",string.Empty);
		}
		else
		{
			return itemList[(int)itemType].textEN.Replace("\n", string.Empty);
		}
	}

	public static int GetPriceButton(ItemType itemType)
	{
		return itemList[(int)itemType].itemPrice;
	}
}
