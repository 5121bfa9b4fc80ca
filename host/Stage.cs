// The Stage scene: the board, as the scene file holds it.
using System.Collections.Generic;
using UnityEngine;

public static partial class Host
{
	/// <summary>Stage: the board (BlockManager with its block prefab, effects and camera) of the stage WorldManager holds, its StageModeManager
	/// (score, moves, the result window and the level-up popup), time gauge and the level meter.</summary>
	public static BlockManager BuildStage()
	{
		// This object is created as its own top-level object, not under the root that is kept
		// inactive, so it already exists before the board's components wake.
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		GameObject root = new GameObject("BlockManager");
		// The root stays inactive while every component and reference is attached. This way
		// BlockManager and its children only run Awake and OnEnable when the root is activated at
		// the end, after all fields are filled.
		root.SetActive(false);
		BlockManager board = root.AddComponent<BlockManager>();
		board.blockScale = Child(root, "BlockScale");
		board.blockOffsetX = board.blockOffsetY = 60f;

		// This one Block is the template that gets copied for each cell. Its manager link is set
		// here on the template.
		Block block = Child(board.blockScale, "Block").AddComponent<Block>();
		block.blockManager = board;
		block.background = Child(block.gameObject, "BlockBackground");
		Child(block.background, "Background").AddComponent<UISprite>();
		// Each Particle call adds a separate child with its own system. These four are the systems
		// Block plays for a release, for a special block's bonus glow, for a big release and for a
		// plate breaking.
		block.particle = Particle(block.gameObject);
		block.bonusParticle = Particle(block.gameObject);
		block.bigParticle = Particle(block.gameObject);
		block.plateExplosion = Particle(block.gameObject);
		// a line block's arrows pulse
		block.lineXSprite = Child(block.gameObject, "LineX").AddComponent<UISprite>();
		block.lineXSprite.gameObject.AddComponent<BreathMoveColor>();
		block.lineYSprite = Child(block.gameObject, "LineY").AddComponent<UISprite>();
		block.lineYSprite.gameObject.AddComponent<BreathMoveColor>();
		board.blockBase = block;
		// the templates of a clover's leaves and of a black hole, copied where the stage's layout puts them
		Clover clover = Child(board.blockScale, "Clover").AddComponent<Clover>();
		// The four leaves go into leafSprites in the order they are made.
		for (int n = 0; n < 4; n++)
		{
			clover.leafSprites.Add(Child(clover.gameObject, "Leaf").AddComponent<UISprite>());
		}
		Set(board, "_cloverBase", clover);
		board.blackHoleSpriteBase = Child(board.blockScale, "BlackHole").AddComponent<BlackHole>();
		board.blackHoleSpriteBase.sprite = Child(board.blackHoleSpriteBase.gameObject, "Sprite").AddComponent<UISprite>();
		// The black hole template is hidden so that it does not appear on the board itself.
		board.blackHoleSpriteBase.gameObject.SetActive(false);
		board.eyeCamera = Child(root, "EyeCamera").AddComponent<Camera>();
		board.eyeCamera.orthographic = true;
		// An orthographic size of 400 is half the view height, so the camera sees 800 units from
		// top to bottom. Placed at z −100, it looks along +z at the board.
		board.eyeCamera.orthographicSize = 400f;
		board.eyeCamera.transform.position = new Vector3(0f, 0f, -100f);
		board.eyeCamera.gameObject.AddComponent<Cross.AdjustAspect>().target = board.eyeCamera;

		// the stage's score, moves and time; its result window, whose OK goes back to the map; the level-up popup over it
		StageModeManager stageMode = board.stageModeManager = root.AddComponent<StageModeManager>();
		stageMode.scoreLabel = Child(root, "Score").AddComponent<UILabel>();
		stageMode.restTouchLabel = Child(root, "RestTouch").AddComponent<UILabel>();
		board.timeGauge = Child(root, "TimeGauge").AddComponent<TimeGauge>();
		board.timeGauge.stageModeManager = board.stageModeManager;
		board.timeGauge.restTimeLabel = Child(board.timeGauge.gameObject, "RestTime").AddComponent<UILabel>();
		// it counts seconds
		board.timeGauge.speed = 1f;
		stageMode.resultWindow = Window(root, "ResultWindow", "Window");
		GameObject result = stageMode.resultWindow.window;
		stageMode.resultLabel = Child(result, "Result").AddComponent<UILabel>();
		stageMode.resultScoreLabel = Child(result, "ResultScore").AddComponent<UILabel>();
		stageMode.resultStarLabel = Child(result, "ResultStar").AddComponent<UILabel>();
		Child(result, "ResultOkButton").AddComponent<TouchMessage>().nextSceneName = "StageSelect000";
		LevelUpManager levelUp = stageMode.levelUpManager = Child(root, "LevelUpManager").AddComponent<LevelUpManager>();
		levelUp.activeFalsePanel = Child(levelUp.gameObject, "LevelUpFilter");
		// The level-up filter starts hidden.
		levelUp.activeFalsePanel.SetActive(false);
		levelUp.levelUpWindow = Window(levelUp.gameObject, "LevelUpWindow", "Window");
		levelUp.levelText = Child(levelUp.levelUpWindow.window, "Level").AddComponent<UILabel>();
		levelUp.itemNumText = Child(levelUp.levelUpWindow.window, "ItemNum").AddComponent<UILabel>();
		levelUp.itemSprite = Child(levelUp.levelUpWindow.window, "Item").AddComponent<UISprite>();
		Button(Child(levelUp.levelUpWindow.window, "LevelUpClose"), levelUp.gameObject, "Close", null);
		// After the level-up window finishes closing, Finish on the LevelUpManager object is
		// called by name. Renaming that method therefore breaks the link without any compile
		// error.
		levelUp.levelUpWindow.closeFinishMethodList.Add(new Cross.CallMethod(levelUp.gameObject, "Finish"));
		LevelMeter levelMeter = Child(root, "LevelMeter").AddComponent<LevelMeter>();
		levelMeter.levelNumLabel = Child(levelMeter.gameObject, "LevelNum").AddComponent<UILabel>();
		levelMeter.levelMaxLabel = Child(levelMeter.gameObject, "LevelMax").AddComponent<UILabel>();
		// "5 moves left": it grows and fades in, and is put away at the end
		board.Moves5Left = Child(root, "Moves5Left");
		board.Moves5Left.SetActive(false);
		board.Moves5Left.AddComponent<TweenScale>();
		// EventDelegate names FinishMoves5Left as a string, so the fade's end reaches BlockManager
		// only while that method keeps this name.
		board.Moves5Left.AddComponent<TweenAlpha>().onFinished.Add(new EventDelegate(board, "FinishMoves5Left"));
		board.missionWindowWindow = Child(root, "MissionWindow");
		board.missionWindowWindow.SetActive(false);
		board.bossGaugeOriginal = Child(root, "BossGauge").AddComponent<BossGauge>();
		board.particleMaterials = new List<Material>();
		for (int n = 0; n < 6; n++)
		{
			board.particleMaterials.Add(new Material());
		}
		board.releaseEffect = Child(root, "ReleaseEffect").AddComponent<ReleaseEffect>();
		board.typeChangeEffect = Child(root, "TypeChangeEffect").AddComponent<TypeChangeEffect>();
		board.damageEffect = Child(root, "DamageEffect").AddComponent<DamageEffect>();
		board.timeBombBlockEffect = Child(root, "TimeBombBlockEffect").AddComponent<TimeBombBlockEffect>();
		board.lineXReleaseEffect = Child(root, "LineXReleaseEffect").AddComponent<LineReleaseEffect>();
		board.lineYReleaseEffect = Child(root, "LineYReleaseEffect").AddComponent<LineReleaseEffect>();
		board.nineReleaseEffect = Child(root, "NineReleaseEffect").AddComponent<NineReleaseEffect>();
		board.rainbowBlockEffect = Child(root, "RainbowBlockEffect").AddComponent<RainbowBlockEffect>();
		Child(root, "EnemyExplosion").AddComponent<EnemyExplosion>();
		Set(board, "lockDoorBase", Child(root, "LockDoor").AddComponent<LockDoor>());
		// Activating the root now wakes BlockManager and everything under it, with every reference
		// above already set.
		root.SetActive(true);
		return board;
	}

	// a particle system with its renderer, as Unity gives it
	static ParticleSystem Particle(GameObject parent)
	{
		GameObject particle = Child(parent, "Particle");
		particle.AddComponent<Renderer>();
		return particle.AddComponent<ParticleSystem>();
	}
}
