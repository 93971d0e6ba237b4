/*
 * Loads stage 1 for most tests and calls Miss to hide its targets. It then places test objects at
 * x 50 and beyond, pushes them or drops prefab balls onto them. Block makes a gravity-free body
 * with a collider, Drop makes a falling ball, and Texts collects every TextMesh string so pop-up
 * labels can be checked. Assertions read the shared game state, the printed sound lines and
 * whether each object still exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Stage components on objects placed in a running game scene, away from the stage's own balls.
/// </summary>
public class StageTests : Play {
	/// <summary>
	/// With gravity off the block stays at y 0 until a test sets its velocity. isTrigger makes it
	/// an overlap zone instead of a solid body.
	/// </summary>
	static GameObject Block(float x, bool isTrigger = false) {
		GameObject block = new GameObject("Block");
		block.transform.position = new Vector3(x, 0f, 0f);
		block.AddComponent<Rigidbody>().useGravity = false;
		block.AddComponent<Collider>().isTrigger = isTrigger;
		return block;
	}

	// A ball from the game's prefab just above x, falling onto what is there.
	static GameObject Drop(float x) {
		GameObject ball = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Systems/Player"), new Vector3(x, 1.1f, 0f), Quaternion.identity);
		ball.GetComponent<Rigidbody>().velocity = new Vector3(0f, -3f, 0f);
		return ball;
	}

	/// <summary>
	/// Item pick-ups show their labels as TextMesh text, so the label tests search this list.
	/// </summary>
	static List<string> Texts() {
		return new List<TextMesh>(Object.FindObjectsOfType<TextMesh>()).ConvertAll(mesh => mesh.text);
	}

	[Fact]
	public void TargetBreaksOnlyAboveItsBlockTypeSpeed() {
		PlayStage(1);
		Miss();
		GameObject floating = Block(50f);
		floating.AddComponent<PickupController>().blockType = 3;
		GameObject light = Block(60f);
		light.AddComponent<PickupController>().blockType = 5;
		// After one short wait both blocks count as targets and none are crushed.
		Wait(0.05f);
		Assert.Equal(2, State.targetCount);
		Assert.Equal(0, State.targetCrushCount);
		// The same 0.15 push is expected to break only the blockType 5 block. It scores 10, adds a
		// dust effect as its child, and the block is destroyed within 2 s.
		floating.GetComponent<Rigidbody>().velocity = new Vector3(0.15f, 0f, 0f);
		light.GetComponent<Rigidbody>().velocity = new Vector3(0.15f, 0f, 0f);
		Wait(0.1f);
		Assert.Equal(1, State.targetCrushCount);
		Assert.Equal(10f, State.score);
		Assert.NotNull(light.transform.Find("KYdustB_MyD_Gravity(Clone)"));
		Wait(2f);
		Assert.True(light == null);
		Assert.True(floating != null);
		// The blockType 3 block survives the push but breaks when a ball lands on it, playing the
		// Glass sound.
		Drop(floating.transform.position.x);
		Wait(0.1f);
		Assert.Equal(1, Said("se Glass"));
		Assert.Equal(2, State.targetCrushCount);
	}

	[Fact]
	public void ItemsGiveBurstExtraAndBigBallsWithTheirText() {
		PlayStage(1);
		Miss();
		Wait(0.5f);
		GameObject[] items = { Block(50f), Block(60f), Block(70f) };
		int[] types = { 0, 3, 4 };
		// Types 0, 3 and 4 should give a burst ball (one Player_Shard clone), an extra ball and a
		// big ball over 1.8 in scale. Each shows its text and plays item_glass.
		for (int i = 0; i < 3; i++) items[i].AddComponent<ItemBlock>().type = types[i];
		Wait(0.05f);
		Drop(50f);
		Wait(0.1f);
		Assert.True(items[0] == null);
		Assert.Contains("Burst Ball +1", Texts());
		Assert.Single(GameObject.FindObjectsOfType<PlayerController>(), ball => ball.name == "Player_Shard(Clone)");
		Drop(60f);
		Wait(0.1f);
		Assert.Contains("Ball +1", Texts());
		// Changing Localization.language mid-game makes the next pick-up's text Japanese.
		Localization.language = "Japanese";
		Drop(70f);
		Wait(0.1f);
		Assert.Contains("ビッグボール +1", Texts());
		Assert.Single(GameObject.FindObjectsOfType<PlayerController>(), ball => ball.transform.localScale.x > 1.8f);
		Assert.Equal(0, State.lifePoint);
		Assert.Equal(3, Said("se item_glass"));
	}

	[Fact]
	public void SwitchPairFlipsEveryLinkedSliderOnEachHit() {
		PlayStage(1);
		Miss();
		GameObject slider = new GameObject("Slider");
		slider.AddComponent<LR_Slider>();
		GameObject block = Block(50f);
		// Kinematic, so the ball's hits do not move the block between the two drops.
		block.GetComponent<Rigidbody>().isKinematic = true;
		// These two named children are the switch particles, and the second one starts inactive.
		new GameObject("Particle_LightBall_SwitchMy1").transform.parent = block.transform;
		new GameObject("Particle_LightBall_SwitchMy2").transform.parent = block.transform;
		ItemBlock item = block.AddComponent<ItemBlock>();
		item.type = 1;
		item.switchObjs = new[] { slider };
		Wait(0.05f);
		Assert.False(block.transform.Find("Particle_LightBall_SwitchMy2").gameObject.activeSelf);
		// Each hit flips the item between types 1 and 2 and the linked slider's switchType between
		// 0 and 1.
		Drop(50f);
		Wait(0.1f);
		Assert.Equal(1, slider.GetComponent<LR_Slider>().switchType);
		Assert.Equal(2, item.type);
		Assert.True(block.transform.Find("Particle_LightBall_SwitchMy2").gameObject.activeSelf);
		Drop(50f);
		Wait(0.1f);
		Assert.Equal(0, slider.GetComponent<LR_Slider>().switchType);
		Assert.Equal(1, item.type);
	}

	[Fact]
	public void LaunchersMoveTheBallToTheirLinkAndLaunchIt() {
		PlayStage(1);
		Miss();
		GameObject link = new GameObject("Link");
		link.transform.position = new Vector3(80f, 5f, 0f);
		// Both launchers are triggers, so the ball enters them rather than bouncing off.
		ItemBlock left = Block(50f, true).AddComponent<ItemBlock>();
		left.type = 5;
		left.switchObjs = new[] { link };
		ItemBlock back = Block(60f, true).AddComponent<ItemBlock>();
		back.type = 9;
		back.switchObjs = new GameObject[0];
		Wait(0.05f);
		GameObject ball = Drop(50f);
		Wait(0.05f);
		// Type 5 should move the ball to its link at x 80 and send it off at −60 on x, so it is
		// still within x 76 to 80 after 0.05 s.
		Assert.Equal(-60f, ball.GetComponent<Rigidbody>().velocity.x);
		Assert.InRange(ball.transform.position.x, 76f, 80f);
		ball = Drop(60f);
		// The renderer is disabled first to show that type 9 turns it back on as it launches along
		// z at −80. Across the two launchers only one glass sound is printed.
		ball.GetComponent<Renderer>().enabled = false;
		Wait(0.05f);
		Assert.Equal(-80f, ball.GetComponent<Rigidbody>().velocity.z);
		Assert.True(ball.GetComponent<Renderer>().enabled);
		Assert.Equal(1, Said("se item_glass"));
	}

	[Fact]
	public void SliderSlidesToTheEndItsSwitchTypeNames() {
		LR_Slider slider = new GameObject("Slider").AddComponent<LR_Slider>();
		slider.transform.position = new Vector3(1f, 2f, 0f);
		Wait(0.5f);
		// switchType 0 leaves the slider where it was placed. switchType 1 moves it right at 3
		// units per second, to 2.5 after 0.5 s and 4 after 1.5 s, where it stops. Switching back
		// returns it to 1.
		Assert.Equal(1f, slider.transform.position.x);
		slider.switchType = 1;
		Wait(0.5f);
		Assert.Equal(2.5f, slider.transform.position.x, 3);
		Wait(1f);
		Assert.Equal(4f, slider.transform.position.x, 3);
		slider.switchType = 0;
		Wait(1.1f);
		Assert.Equal(1f, slider.transform.position.x, 3);
	}

	[Fact]
	public void BombGoesOffOnTouchAndOnSpeedWithItsTypeEffect() {
		PlayStage(1);
		Miss();
		GameObject touched = Block(50f);
		// Type 1 should go off on a ball's touch with the Spray effect. Type 7 should go off when
		// pushed at 31 units per second with the Tiny2 effect. Each one plays bomb1.
		touched.AddComponent<Bomb>().type = 1;
		GameObject pushed = Block(60f);
		pushed.AddComponent<Bomb>().type = 7;
		Wait(0.05f);
		Drop(50f);
		Wait(0.1f);
		Assert.True(touched == null);
		Assert.NotNull(GameObject.Find("Detonator-Spray(Clone)"));
		pushed.GetComponent<Rigidbody>().velocity = new Vector3(31f, 0f, 0f);
		Wait(0.05f);
		Assert.True(pushed == null);
		Assert.NotNull(GameObject.Find("Detonator-Tiny2(Clone)"));
		Assert.Equal(2, Said("se bomb1"));
		Wait(3f);
		Assert.Null(GameObject.Find("Detonator-Spray(Clone)"));
	}

	[Fact]
	public void ExplodeControllerShowsItsEffectOnABallsTouch() {
		PlayStage(1);
		Miss();
		GameObject block = Block(50f);
		// Kinematic, so the ball's touch leaves the block in place. The effect appears without
		// destroying the block and is gone within 2 s of the ball being removed.
		block.GetComponent<Rigidbody>().isKinematic = true;
		block.AddComponent<ExplodeController>();
		Wait(0.05f);
		Assert.Null(GameObject.Find("Detonator-Tiny(Clone)"));
		GameObject ball = Drop(50f);
		Wait(0.1f);
		Assert.NotNull(GameObject.Find("Detonator-Tiny(Clone)"));
		Assert.True(block != null);
		Object.Destroy(ball);
		Wait(2f);
		Assert.Null(GameObject.Find("Detonator-Tiny(Clone)"));
	}

	[Fact]
	public void RigidMoveSpinsAtStartByItsShare() {
		PlayStage(1);
		// Expected y spin is 10 × share × 0.02: the fixed share of 0.3 gives 0.06 rad/s, about 3.4
		// degrees after 1 s. With randomPower left on, the share is the turn field, within [0,
		// 0.3).
		Start_RigidMove steady = Block(50f).AddComponent<Start_RigidMove>();
		steady.randomPower = false;
		Start_RigidMove random = Block(60f).AddComponent<Start_RigidMove>();
		Wait(1f);
		Assert.Equal(10f * 0.3f * 0.02f, steady.GetComponent<Rigidbody>().angularVelocity.y, 5);
		Assert.Equal(10f * 0.3f * 0.02f * 57.29578f, steady.transform.eulerAngles.y, 1);
		Assert.InRange(random.turn, 0f, 0.2999f);
		Assert.Equal(10f * random.turn * 0.02f, random.GetComponent<Rigidbody>().angularVelocity.y, 5);
	}
}
