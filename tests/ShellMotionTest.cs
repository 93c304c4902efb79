/*
 * Checks how each kind of shell moves once fired, along with the spread adjuster and the equipped
 * weapons. Fire builds a bare shell with a sprite renderer and a circle collider, gives it a
 * direction, a speed and a fresh parent, and activates it with no end callback. The tests then
 * step frames and read the shell's position, angle or sprite size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityGame.App;
using UnityGame.App.Action;
using UnityGame.App.Action.Shell;
using UnityGame.App.Action.Weapon;
using Xunit;

public class ShellMotionTest : SceneTest
{
	private static T Fire<T>(Vector3 direction, float speed, Vector3 position = default, float refractionSec = 0) where T : ShellActionBase
	{
		var shell = new GameObject(typeof(T).Name, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(T)).GetComponent<T>();
		shell.transform.position = position;
		shell.SetDelivaryShellParameter(new ShellParameter { Direction = direction, Parent = new GameObject("Parent").transform, Data = new BarrelData { Speed = speed, RefractionSec = refractionSec, CrossDistance = 3 } });
		shell.Activation(null);
		return shell;
	}

	private static float Angle(Component c) => c.transform.rotation.eulerAngles.z;

	[Fact]
	public void StraightFliesFacingItsDirectionAndDiesOffScreen()
	{
		var shell = Fire<ShellActionStraight>(Vector2.right, 6);
		StandIn.Step(15);
		// Six units a second for 15 frames at 60 a second is 1.5; 270 is the angle of a shell
		// facing right.
		Assert.Equal(1.5f, shell.transform.position.x, 2);
		Assert.Equal(270, Angle(shell), 1);
		StandIn.Step(15);
		Assert.False(shell.gameObject.activeSelf);
	}

	[Fact]
	public void RotationSpinsFromZero()
	{
		var shell = Fire<ShellActionRotation>(Vector3.up, 0);
		shell.transform.rotation = Quaternion.Euler(0, 0, 90);
		// Activating again drops the 90 degrees set above, so the spin counts from 0 and reaches
		// 20 after 30 frames.
		shell.Activation(null);
		StandIn.Step(30);
		Assert.Equal(20, Angle(shell), 1);
	}

	[Fact]
	public void ReflectionStaysInTheInsetBoxAndDiesOnSpecialAttack()
	{
		var shell = Fire<ShellActionReflection>(Vector2.right, 6);
		StandIn.Step(60);
		Assert.InRange(shell.transform.position.x, -0.9f, 0.9f);
		GameController.Instance.SendEvent(GameEvent.SpecialAttack);
		Assert.False(shell.gameObject.activeSelf);
	}

	[Fact]
	public void ReflectionHeadingAwayFromAWallIsNotFlipped()
	{
		var shell = Fire<ShellActionReflection>(Vector2.left, 6, new Vector3(2, 0));
		StandIn.Step(10);
		// It starts at x 2, outside the box, and moves left, so it is not turned back: 10 frames
		// at 6 a second bring it to 1.
		Assert.Equal(1, shell.transform.position.x, 2);
	}

	[Fact]
	public void RefractionTurnsOnceTowardTheCrossPoint()
	{
		var shell = Fire<ShellActionRefraction>(Vector2.right, 6, default, 0.25f);
		StandIn.Step(10);
		// The turn waits for RefractionSec 0.25, which is 15 frames, so after 10 frames the shell
		// still faces right.
		Assert.Equal(270, Angle(shell), 1);
		StandIn.Step(20);
		Assert.InRange(Angle(shell), 25, 30);
	}

	[Fact]
	public void LaserGrowsToTheNearestEdgeAndPulses()
	{
		var laser = Fire<ShellActionLaser>(Vector3.up, 20);
		var render = laser.GetComponent<SpriteRenderer>();
		StandIn.Step(10);
		// The beam starts 1 long and grows at its speed: 20 a second over 10 frames adds 20 / 6.
		Assert.Equal(1 + 20 / 6f, render.size.y, 1);
		StandIn.Step(51);
		// After 61 frames it has stopped at 5, and the width pulses just above 1.
		Assert.Equal(5, render.size.y, 2);
		Assert.InRange(render.transform.localScale.x, 1.001f, 1.05f);
	}

	[Fact]
	public void LaserWithParentRotationTurnsTheWholeShell()
	{
		var go = new GameObject("Laser", typeof(ShellParentRotation));
		new GameObject("Beam", typeof(SpriteRenderer)).transform.SetParent(go.transform);
		var laser = go.AddComponent<ShellActionLaser>();
		laser.SetDelivaryShellParameter(new ShellParameter { Direction = Vector2.right, Data = new BarrelData { Speed = 1 } });
		laser.Activation(null);
		Assert.Equal(270, Angle(laser), 1);
		Assert.Equal(0, go.GetComponentInChildren<SpriteRenderer>().transform.localEulerAngles.z);
	}

	[Fact]
	public void AdjusterScalesTheSpreadFromTheInnermostBarrelOfEachSide()
	{
		var adjuster = new GameObject("Shell", typeof(ShellAdjuster)).GetComponent<ShellAdjuster>();
		var type = typeof(ShellAdjuster).GetNestedType("AdjusterData", BindingFlags.NonPublic);
		var data = Activator.CreateInstance(type, true);
		type.GetField("OrbitName").SetValue(data, "Wide");
		type.GetField("AdjustScale").SetValue(data, new Vector2(2, 1));
		var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
		list.Add(data);
		// AdjusterData is a private nested type, so the entry and its list are built through
		// reflection.
		StandIn.Set(adjuster, "_AdjusterData", list);
		var barrels = new[] { -3, -1, 1, 3 }.Select(x => new BarrelData { Offset = new Vector2(x, 1) }).ToList();
		var weapon = new WeaponParameter { Weapon = { OrbitName = "Wide", Scale = 0.5f }, Orbit = { Barrel = barrels } };
		adjuster.SetPosition(Vector3.zero, barrels[3], weapon);
		// Barrel x 3 lies 2 beyond the innermost right barrel at 1. Scaled by 2 that is 4, giving
		// 5, and the weapon scale of 0.5 makes it 2.5; y is 1 × 1 × 0.5 = 0.5.
		Assert.Equal(new Vector3(2.5f, 0.5f).ToString(), adjuster.transform.position.ToString());
		adjuster.SetPosition(Vector3.zero, barrels[0], weapon);
		Assert.Equal(-2.5f, adjuster.transform.position.x, 3);
		weapon.Weapon.OrbitName = "Other";
		adjuster.SetPosition(Vector3.zero, barrels[0], weapon);
		// With no entry for the orbit name, only the weapon scale applies: -3 × 0.5 = -1.5.
		Assert.Equal(-1.5f, adjuster.transform.position.x, 3);
	}

	[Fact]
	public void EquippedWeaponsTurnAndSwing()
	{
		var weapon = GameObject.Find("Weapon");
		var swing = new GameObject("Swing", typeof(WeaponActionRotationPingPong));
		swing.transform.SetParent(weapon.transform);
		GameController.Instance.ApplyEquip(0, 0);
		var start = Angle(weapon.transform);
		StandIn.Step(120);
		Assert.Equal(start + 180, Angle(weapon.transform), 0);
		// In 120 frames the weapon turns half round, and the swinging child sits at 330, 30
		// degrees the other way.
		Assert.Equal(330, swing.transform.localEulerAngles.z, 0);
	}
}
