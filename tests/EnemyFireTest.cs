/*
 * Drives the enemy's Shooter in the built scene. Damage commands move the enemy's vitality rate
 * into or out of the firing range, and frames are stepped. Results are read from the active shells
 * under PoolShellEnemy and from a count of OnShot events. Some tests first set private fields by
 * name to get a short volley or an endless loop.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityGame.App.Action;
using UnityGame.App.Action.Shell;
using UnityGame.Core;
using Xunit;

public class EnemyFireTest : SceneTest
{
	private readonly Shooter _Shooter;
	private int _Shots;

	public EnemyFireTest()
	{
		_Shooter = Find<Shooter>("Shooter");
		_Shooter.OnShot().Subscribe(_ => _Shots++);
	}

	private static List<Transform> Flying => GameObject.Find("PoolShellEnemy").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();

	[Fact]
	public void DamageIntoTheRangeFiresVolleysThatReturnToThePool()
	{
		StandIn.Step(10);
		Assert.Empty(Flying);
		Scene.Run("damage 10"); // 0.9: the range's upper edge is in
		StandIn.Step(2);
		Assert.Equal(5, Flying.Count);
		StandIn.Step(30);
		Assert.All(Flying, s => Assert.True(s.position.y < 3));
		// The x positions summing to about zero means the volley spreads evenly to both sides.
		Assert.Equal(0, Flying.Sum(s => s.position.x), 2);
		StandIn.Step(60 * 6);
		Assert.Equal(3, _Shots);
		Assert.Empty(Flying);
	}

	[Fact]
	public void BulletsOfAVolleyComeAfterTheirDelays()
	{
		StandIn.Set(_Shooter, "_ListAtk", new List<RadialData> { new RadialData { Count = 3, StartDelay = 0.5f, Delay = 0.5f } });
		Scene.Run("damage 10");
		// At 60 frames a second, the two frames for the damage plus 34 more pass the 0.5 start
		// delay but not the next 0.5 delay; 30 more frames bring the second bullet.
		StandIn.Step(2 + 34);
		Assert.Single(Flying);
		StandIn.Step(30);
		Assert.Equal(2, Flying.Count);
	}

	[Fact]
	public void EndlessLoopStopsWhenTheRateLeavesTheRangeOrTheEnemyDies()
	{
		StandIn.Set(_Shooter, "_LoopCount", 0);
		StandIn.Set(Find<ShooterInvoker>("Shooter"), "_VitarityRateLimitMin", 0.5f);
		Scene.Run("damage 50"); // 0.5: the lower edge is in
		// Damage 50 puts the rate exactly on the lowered minimum, which still fires; one more
		// point takes it below the minimum, and the count stays at 4.
		StandIn.Step(2 + 60 * 3 + 5);
		Assert.Equal(4, _Shots);
		Scene.Run("damage 1");
		StandIn.Step(60 * 3);
		Assert.Equal(4, _Shots);
	}

	[Fact]
	public void EnemyWithoutVitalityFinishesItsShooter()
	{
		StandIn.Set(_Shooter, "_LoopCount", 0);
		Scene.Run("damage 10");
		StandIn.Step(2);
		Scene.Run("damage 90");
		StandIn.Step(60 * 3);
		Assert.Equal(1, _Shots);
	}

	[Fact]
	public void DisabledOrInvalidShooterDoesNotFire()
	{
		new GameObject("Empty", typeof(Shooter)).GetComponent<Shooter>().OrderAction();
		_Shooter.enabled = false;
		Scene.Run("damage 10");
		StandIn.Step(5);
		Assert.Empty(Flying);
	}

	[Fact]
	public void ShellEndsAfterItsLifeAndIsReusedFromThePool()
	{
		var prefab = new GameObject("Shell", typeof(ShellActionStraight));
		prefab.SetActive(false);
		var pooler = Find<PoolManager>("PoolShellEnemy").Setup(prefab, 1);
		var shell = pooler.Get(false);
		shell.GetComponent<ShellActionStraight>().SetDelivaryShellParameter(new ShellEmParameter { Life = 0.1f, Speed = 1, Direction = Vector2.up });
		shell.GetComponent<IPooler>().Activation(() => pooler.Free(shell));
		// While the only pooled shell is out, Get(false) gives another object. The shell's 0.1
		// life ends inside the ten frames and the Free callback hands it back, so Get(true)
		// returns it.
		Assert.NotSame(shell, pooler.Get(false));
		StandIn.Step(10);
		Assert.False(shell.activeSelf);
		Assert.Same(shell, pooler.Get(true));
	}

	[Fact]
	public void DeceleratingShellKeepsItsMinimumSpeed()
	{
		var shell = new GameObject("Shell", typeof(ShellActionStraight)).GetComponent<ShellActionStraight>();
		shell.SetDelivaryShellParameter(new ShellEmParameter { Life = 10, Speed = 3, IsDeceleration = true, MinimumSpeed = 1, DecelerationSpeedSec = 1, Direction = Vector2.down });
		shell.Activation(null);
		StandIn.Step(60);
		var y = shell.transform.position.y;
		StandIn.Step(30);
		// Going down 0.5 in 30 frames is one unit a second, the MinimumSpeed, so by frame 60 the
		// slowing from 3 has already stopped at that floor.
		Assert.Equal(y - 0.5f, shell.transform.position.y, 2);
	}
}
