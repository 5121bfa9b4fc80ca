// The Stage scene: the board, as the scene file holds it.
using System.Collections.Generic;
using UnityEngine;

public static partial class Host
{
	/// <summary>Stage: the board (BlockManager with its block prefab, effects and camera) of the stage WorldManager holds, its StageModeManager, time gauge and the level meter.</summary>
	public static BlockManager BuildStage()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		GameObject root = new GameObject("BlockManager");
		root.SetActive(false);
		BlockManager board = root.AddComponent<BlockManager>();
		board.blockScale = Child(root, "BlockScale");
		board.blockOffsetX = board.blockOffsetY = 60f;

		Block block = Child(board.blockScale, "Block").AddComponent<Block>();
		block.blockManager = board;
		block.background = Child(block.gameObject, "BlockBackground");
		Child(block.background, "Background").AddComponent<UISprite>();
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
		for (int n = 0; n < 4; n++)
		{
			clover.leafSprites.Add(Child(clover.gameObject, "Leaf").AddComponent<UISprite>());
		}
		Set(board, "_cloverBase", clover);
		board.blackHoleSpriteBase = Child(board.blockScale, "BlackHole").AddComponent<BlackHole>();
		board.blackHoleSpriteBase.sprite = Child(board.blackHoleSpriteBase.gameObject, "Sprite").AddComponent<UISprite>();
		board.blackHoleSpriteBase.gameObject.SetActive(false);
		board.eyeCamera = Child(root, "EyeCamera").AddComponent<Camera>();
		board.eyeCamera.orthographic = true;
		board.eyeCamera.orthographicSize = 400f;
		board.eyeCamera.transform.position = new Vector3(0f, 0f, -100f);
		board.eyeCamera.gameObject.AddComponent<Cross.AdjustAspect>().target = board.eyeCamera;

		board.stageModeManager = root.AddComponent<StageModeManager>();
		board.timeGauge = Child(root, "TimeGauge").AddComponent<TimeGauge>();
		board.timeGauge.stageModeManager = board.stageModeManager;
		// it counts seconds
		board.timeGauge.speed = 1f;
		Child(root, "LevelMeter").AddComponent<LevelMeter>();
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
