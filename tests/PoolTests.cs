using System.Linq;
using Rust.ObjectPooling;
using UnityEngine;
using Xunit;

public class PoolTests : TestWorld
{
	const string Flash = "VFX/Weapons/p_muzzle_flash", Head = "Characters/Enemies/Parts/ZombieHead";

	static ObjectPool Pool { get { return ObjectPool.Instance; } }

	// The copies of a prefab that wait in the pool.
	static GameObject[] Pooled(string path)
	{
		return Pool.GetComponentsInChildren<ResourcePathBehaviour>(true).Where(r => r.m_path == path && !r.gameObject.activeSelf)
			.Select(r => r.gameObject).OrderBy(g => g.GetInstanceID()).ToArray();
	}

	static GameObject[] Live<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>().Select(c => c.gameObject).OrderBy(g => g.GetInstanceID()).ToArray();
	}

	// A zombie that lies on the ground (as a spawn point leaves it), a few metres ahead of the runner.
	static Controller_Enemy GroundedZombie()
	{
		Controller_Enemy zombie = WorldTests.Zombie(Game.Instance().Player.transform.position + new Vector3(6f, 0f, 0f));
		zombie.IdleType = EIdleType.StuckOnGround;
		Engine.Step(1f / 30f);
		return zombie;
	}

	// A run with the track's encounters off and the handgun drawn (the HUD's other-weapon button and the animation's
	// events), which breaks a grounded zombie's head.
	static void Run()
	{
		WorldTests.Run();
		CombatTests.SwitchWeapon();
		Assert.IsType<Handgun>(Game.Instance().Player.CurrentWeapon.WeaponBehaviour);
	}

	[Fact]
	public void ARunPreloadsItsListAndAShotTakesItsFlashAndTheBrokenHeadFromThePoolAndBothComeBack()
	{
		Run();
		GameObject[] flashes = Pooled(Flash), heads = Pooled(Head);
		Assert.Equal(2, flashes.Length);
		Assert.Equal(3, heads.Length);

		WorldTests.Shoot(GroundedZombie().transform.Find("Head").gameObject);
		Assert.Single(Pooled(Flash));
		Assert.Empty(Pooled(Head));
		Assert.Equal(heads, Live<BodyPart>());
		Assert.All(heads, h => Assert.Null(h.transform.parent));

		// The flash's AutoRecycle and the parts' fall hand them back (in the game's time, which the kill slows down).
		Engine.Run(150);
		Assert.Equal(flashes, Pooled(Flash));
		Assert.Equal(heads, Pooled(Head));
		Assert.Empty(Live<BodyPart>());
	}

	[Fact]
	public void ADeadZombieGoesBackToThePoolAndComesBackWholeForTheNextSpawn()
	{
		Run();
		Controller_Enemy zombie = GroundedZombie();
		WorldTests.Shoot(zombie.transform.Find("Head").gameObject);
		Assert.True(zombie.IsDead);
		Assert.Equal(Vector3.zero, zombie.transform.Find("Head").localScale);
		zombie.GetComponent<EnemyAnimEventManager>().OnAnimEvent_DeathComplete();
		Engine.Run(100);
		Assert.Equal(new[] { zombie.gameObject }, Pooled("Characters/Enemies/Zombie"));

		Assert.Same(zombie, GroundedZombie());
		Assert.True(zombie.gameObject.activeInHierarchy);
		Assert.False(zombie.IsDead);
		Assert.Equal(Vector3.one, zombie.transform.Find("Head").localScale);
		// Its head breaks again, into the pieces that came back to the pool.
		GameObject[] heads = Pooled(Head);
		WorldTests.Shoot(zombie.transform.Find("Head").gameObject);
		Assert.Equal(heads, Live<BodyPart>());

		// Standing at its next spawn (as a spawn point sets it), a shotgun's headshot is a shotgun death, not the handgun's
		// of before.
		Assert.Equal((int)EDeathType.Headshot, zombie.Animator.GetInteger(EnemyAnimParameters.DEATH_TYPE));
		zombie.GetComponent<EnemyAnimEventManager>().OnAnimEvent_DeathComplete();
		Engine.Run(100);
		Assert.Same(zombie, WorldTests.Zombie(Game.Instance().Player.transform.position + new Vector3(6f, 0f, 0f)));
		zombie.IdleType = EIdleType.Basic;
		CombatTests.SwitchWeapon();
		WorldTests.Shoot(zombie.transform.Find("Head").gameObject);
		Assert.True(zombie.IsDead);
		Assert.Equal((int)EDeathType.Shotgun, zombie.Animator.GetInteger(EnemyAnimParameters.DEATH_TYPE));
	}

	[Fact]
	public void ThePoolPreloadsEachListedCountOnceSkipsAPathThatFailsAndDestroysWhatItDidNotMake()
	{
		SingletonMonoBehaviour<GameData>.RequestInstance();
		ResourceList list = ScriptableObject.CreateInstance<ResourceList>();
		foreach (var (path, count) in new[] { ("Nowhere/Nothing", 2), (Flash, 3) })
		{
			list.Resources.List.Add(new ResourceCount { m_path = path, m_count = count });
		}
		GameObject poolObject = new GameObject("ObjectPool");
		poolObject.SetActive(false);
		poolObject.AddComponent<ObjectPool>().m_objectsToLoad = list;
		poolObject.SetActive(true);
		Engine.Step(1f / 30f);
		Pool.LoadObjects();
		Assert.Equal(3, Pooled(Flash).Length);
		Assert.Equal(3, Pool.transform.childCount);

		// Recycling twice keeps one copy; an object that the pool did not make is destroyed.
		GameObject flash = Pool.Spawn(Flash, Vector3.zero, Quaternion.identity);
		Pool.Recycle(flash);
		Pool.Recycle(flash);
		Assert.Equal(3, Pooled(Flash).Length);
		GameObject stranger = new GameObject("Stranger");
		Pool.Recycle(stranger);
		Engine.Step(1f / 30f);
		Assert.True(stranger == null);
		Assert.Null(Pool.Spawn("Nowhere/Nothing", Vector3.zero, Quaternion.identity));

		// Without a pool, an effect's AutoRecycle destroys it when its time is up.
		Object.Destroy(poolObject);
		GameObject loose = Object.Instantiate(Resources.Load<GameObject>(Flash));
		Engine.Run(29);
		Assert.True(loose != null);
		Engine.Run(2);
		Assert.True(loose == null);
	}
}
