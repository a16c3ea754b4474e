/*
 * Covers four projectile paths. ProjectileList picks an idle pooled ProjectileDecals, and
 * ProjectileDecals places a decal, particles or nothing by the tag of the surface it hits, then
 * hides when out of range and out of sight. Bullet damages a HitBox and spawns an impact by tag
 * while skipping its shooter, and Projectile and ExplosionDamage carry the shooter's names into a
 * blast. Damage is observed through MessageRecorder and through the velocity of what was hit. Pool
 * and DecalBullet build the hierarchy the decal code expects: players under a players object, and
 * bullets under the manager with particle and trail children.
 */
using UnityEngine;
using Xunit;

public class ProjectileTests : EngineTest
{
    /// <summary>
    /// A pooled bullet as the weapon prefab holds it: a quad, its particles and its trail.
    /// </summary>
    static ProjectileDecals DecalBullet(GameObject manager, Vector3 position)
    {
        GameObject bullet = Make("Bullet", position, manager.transform);
        // Four vertices so the decal code can set one uv per corner; a mesh's uv array must match
        // its vertex count.
        bullet.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
        bullet.AddComponent<MeshRenderer>();
        bullet.AddComponent<Rigidbody>();
        ProjectileParticles particles = Make("Particles", position, bullet.transform).AddComponent<ProjectileParticles>();
        particles.concrete = Make("Dust", position, particles.transform);
        particles.water = Make("Splash", position, particles.transform);
        particles.concrete.SetActive(false);
        particles.water.SetActive(false);
        Make("Trail", position, bullet.transform).AddComponent<TrailRenderer>();
        ProjectileDecals decals = bullet.AddComponent<ProjectileDecals>();
        decals.projectileManager = manager;
        // Three texture cells for concrete hits, cycled through one per hit.
        decals.concreteMaterials = 3;
        decals.bulletHolesMaterial = new Material();
        // A default range; the range test shortens it.
        decals.projectileRange = 100f;
        return decals;
    }

    /// <summary>
    /// Players are grouped under pool.players with disabled AudioListeners; enabling one marks it
    /// as the current player.
    /// </summary>
    static GameObject Pool(out ProjectileList pool, params Vector3[] players)
    {
        GameObject manager = Make("Projectiles");
        pool = manager.AddComponent<ProjectileList>();
        pool.players = Make("Players");
        foreach (Vector3 position in players)
        {
            Make("Player", position, pool.players.transform).AddComponent<AudioListener>().enabled = false;
        }
        return manager;
    }

    [Fact]
    public void PoolGathersPlayersAndHandsOutAnIdleProjectile()
    {
        GameObject manager = Pool(out ProjectileList pool, Vector3.zero, Vector3.zero);
        // The second player's listener is the enabled one, so it becomes currentPlayer.
        pool.players.transform.GetChild(1).GetComponent<AudioListener>().enabled = true;
        ProjectileDecals flying = DecalBullet(manager, Vector3.zero);
        ProjectileDecals idle = DecalBullet(manager, Vector3.zero);
        // A bullet in flight counts among allProjectiles but is not handed out.
        flying.beingFired = true;
        Host.Frame();
        Assert.Equal(2, pool.allPlayers.Count);
        Assert.Same(pool.players.transform.GetChild(1), pool.currentPlayer);
        Assert.Equal(2, pool.allProjectiles.Count);

        // Only the idle bullet qualifies; it becomes the current projectile and is flagged
        // available.
        pool.FindAvProjectiles();
        Assert.Equal(new[] { idle.gameObject }, pool.availableProjectiles);
        Assert.Same(idle.gameObject, pool.currentProjectile);
        Assert.True(idle.available);

        // Placing a decal clears available; the pool then drops the projectile.
        idle.available = false;
        // With no available bullet left, currentProjectile is null and not the last one.
        pool.FindAvProjectiles();
        Assert.Empty(pool.availableProjectiles);
        Assert.Null(pool.currentProjectile);
    }

    [Fact]
    public void ConcreteHitLeavesADecalWithTheNextCellAndDust()
    {
        ProjectileDecals decals = DecalBullet(Pool(out _), Vector3.zero);
        // The wall's near face is at z = 0.3, its centre 0.8 minus half its size of 1.
        GameObject wall = Box("Wall", new Vector3(0f, 0f, 0.8f), Vector3.one, "Concrete");
        wall.AddComponent<Rigidbody>();
        decals.projectileForce = 5f;
        Host.Frame();
        // The cell held before firing; a concrete hit advances it by one modulo concreteMaterials.
        int before = decals.randomMaterial2;

        decals.beingFired = true;
        Host.Frame();
        // For example, before = 2 gives cell (2 + 1) % 3 = 0, whose top-left uv is (0, 0.999); the
        // cells sit 0.26 apart in u.
        int cell = (before + 1) % 3;
        Assert.Equal(cell, decals.randomMaterial2);
        Vector2[] topLeft = { new Vector2(0f, 0.999f), new Vector2(0.26f, 0.999f), new Vector2(0.52f, 0.999f) };
        Assert.Equal(topLeft[cell], decals.GetComponent<MeshFilter>().mesh.uv[0]);
        // The decal sits 0.001 in front of the face and is parented to the wall, so it moves with
        // it.
        Assert.Equal(0.299f, decals.transform.position.z, 4);
        Assert.Same(wall.transform, decals.transform.parent);
        Assert.True(decals.particleScript.concrete.activeSelf);
        Assert.Same(decals.bulletHolesMaterial, decals.GetComponent<Renderer>().material);
        // After landing, the bullet is neither flying nor available and turns kinematic to stay
        // put.
        Assert.False(decals.beingFired || decals.available);
        Assert.True(decals.GetComponent<Rigidbody>().isKinematic);
        // projectileForce 5 pushes the wall along the bullet's +z direction.
        Assert.True(wall.GetComponent<Rigidbody>().velocity.z > 0f);
    }

    [Fact]
    public void UntaggedSurfaceLeavesTheBulletFlyingAndWaterShowsNoDecal()
    {
        ProjectileDecals decals = DecalBullet(Pool(out _), Vector3.zero);
        GameObject pond = Box("Pond", new Vector3(0f, 0f, 0.8f), Vector3.one);
        decals.beingFired = true;
        Host.Frame();
        // Without a tag the hit makes no decal, and the bullet keeps flying.
        Assert.True(decals.beingFired);
        Assert.False(decals.GetComponent<Rigidbody>().isKinematic);

        // Tagging the pond Water makes the next frame's hit stop the bullet, hide its renderer and
        // show the splash in place of a decal.
        pond.tag = "Water";
        Host.Frame();
        Assert.False(decals.beingFired);
        Assert.False(decals.GetComponent<Renderer>().enabled);
        Assert.True(decals.particleScript.water.activeSelf);
        Assert.Same(pond.transform, decals.transform.parent);
    }

    [Fact]
    public void BulletStopsAtItsRangeAndAnIdleOffScreenDecalHidesOncePlayersAreFar()
    {
        // The bullet starts 30 from the player at the origin, past its range of 25, so the first
        // frame ends it, hidden and kinematic.
        ProjectileDecals decals = DecalBullet(Pool(out _, Vector3.zero), new Vector3(0f, 0f, 30f));
        decals.projectileRange = 25f;
        decals.beingFired = true;
        Host.Frame();
        Assert.False(decals.beingFired);
        Assert.False(decals.GetComponent<Renderer>().enabled);
        Assert.True(decals.GetComponent<Rigidbody>().isKinematic);

        // The player is 30 away, beyond resetDistance, but a camera still sees the decal.
        GameObject camera = Make("Camera", new Vector3(0f, 0f, 25f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The renderer is switched back on to test the hiding rule; the camera at z = 25 looks
        // along +z at the decal at z = 30, so it stays shown.
        decals.GetComponent<Renderer>().enabled = true;
        Host.Frame();
        Assert.True(decals.GetComponent<Renderer>().enabled);

        // Turned around, the camera no longer sees the decal, and with the player still far away
        // it hides.
        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Host.Frame();
        Assert.False(decals.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void BulletSkipsItsShooterAndDamagesAndMarksWhatItHits()
    {
        GameObject shooter = Make("Shooter");
        MessageRecorder shooterMessages = shooter.AddComponent<MessageRecorder>();
        // The arm lies on the bullet's path but belongs to the object named Shooter, so the bullet
        // passes it without damage.
        Box("Arm", new Vector3(0f, 0f, 1.5f), Vector3.one).transform.parent = shooter.transform;
        // Tagged Metal, so only the Metal impact prefab spawns, at the near face: z = 8 - 0.5 =
        // 7.5.
        GameObject target = Box("Target", new Vector3(0f, 0f, 8f), Vector3.one, "Metal");
        target.AddComponent<HitBox>().hitBoxName = "Head";
        target.AddComponent<Rigidbody>();
        MessageRecorder targetMessages = target.AddComponent<MessageRecorder>();

        Bullet bullet = Make("Bullet").AddComponent<Bullet>();
        // At speed 100, the 8 units to the target take 0.08 s, well inside the 0.2 s run.
        bullet.speed = 100;
        bullet.doDamage = true;
        bullet.shooterName = "Shooter";
        bullet.weaponName = "AK";
        bullet.impactObjects.Add(Host.Prefab("Metal"));
        bullet.impactObjects.Add(Host.Prefab("Wood"));
        Host.Run(0.2f);

        HitBox.HitBoxDamage hit = Assert.Single(targetMessages.damage);
        // One message carries the damage of 20 together with the shooter, the weapon and the
        // HitBox's name.
        Assert.Equal((20f, "Shooter", "AK", "Head"), (hit.damage, hit.shooterName, hit.weaponName, hit.hitBoxName));
        Assert.Empty(shooterMessages.damage);
        Assert.Equal(7.5f, GameObject.Find("Metal(Clone)").transform.position.z, 3);
        Assert.Null(GameObject.Find("Wood(Clone)"));
        // The hit leaves the target moving at 10 along z.
        Assert.Equal(10f, target.GetComponent<Rigidbody>().velocity.z, 3);

        Host.Run(1.1f);
        // By 1.3 s in total the bullet has destroyed itself.
        Assert.True(bullet == null);
    }

    static Projectile Rocket(GameObject explosion, Vector3 velocity)
    {
        Projectile rocket = Make("Rocket").AddComponent<Projectile>();
        // A 0.2 box collider lets the rocket strike the wall.
        rocket.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        rocket.GetComponent<Rigidbody>().velocity = velocity;
        rocket.explosion = explosion;
        rocket.shooterName = "P1";
        rocket.weaponName = "RPG";
        return rocket;
    }

    [Fact]
    public void RocketExplodesOnContactOrTimeOutWithTheShootersData()
    {
        GameObject explosion = Host.Prefab("Explosion");
        explosion.AddComponent<ExplosionDamage>();
        // The wall's near face is at z = 4.5; at 20 a second the forward rocket reaches it in
        // about 0.225 s, inside the 0.3 s run.
        Box("Wall", new Vector3(0f, 0f, 5f), new Vector3(4f, 4f, 1f));
        Projectile rocket = Rocket(explosion, Vector3.forward * 20f);
        // A child trail, which the explosion detaches so it outlives the rocket.
        GameObject trail = Make("Trail", default(Vector3), rocket.transform);
        // Fired backward, this rocket meets nothing and ends only on its timeout, within the next
        // 3 seconds.
        Projectile stray = Rocket(explosion, Vector3.back * 20f);

        Host.Run(0.3f);
        Assert.True(rocket == null);
        Assert.True(trail != null && trail.transform.parent == null);
        ExplosionDamage blast = GameObject.Find("Explosion(Clone)").GetComponent<ExplosionDamage>();
        // The blast spawned from the explosion prefab takes the rocket's shooter and weapon names.
        Assert.Equal(("P1", "RPG"), (blast.shooterName, blast.weaponName));
        Assert.InRange(blast.transform.position.z, 4f, 5f);
        Assert.True(stray != null);

        Host.Run(3f);
        Assert.True(stray == null);
    }

    [Fact]
    public void ExplosionDamageFallsOffWithDistanceAndPushesBodies()
    {
        // The near box's closest point is 2 from the blast, the far one's 6, beyond the radius of 5.
        GameObject near = Box("Near", new Vector3(2.5f, 0f, 0f), Vector3.one);
        MessageRecorder nearMessages = near.AddComponent<MessageRecorder>();
        near.AddComponent<Rigidbody>();
        MessageRecorder farMessages = Box("Far", new Vector3(6.5f, 0f, 0f), Vector3.one).AddComponent<MessageRecorder>();
        ExplosionDamage explosion = Make("Explosion").AddComponent<ExplosionDamage>();
        explosion.shooterName = "P1";
        explosion.weaponName = "RPG";
        Host.Frame();

        HitBox.HitBoxDamage hit = Assert.Single(nearMessages.damage);
        // At 2 from the blast the damage is 60, reported under the hit box name Explosion.
        Assert.Equal(60f, hit.damage, 3);
        Assert.Equal(("P1", "RPG", "Explosion"), (hit.shooterName, hit.weaponName, hit.hitBoxName));
        Assert.Empty(farMessages.damage);
        // The blast pushes the near body away from its centre, toward +x.
        Assert.True(near.GetComponent<Rigidbody>().velocity.x > 0f);

        Host.Run(2.1f);
        // The explosion object removes itself within 2.1 s.
        Assert.True(explosion == null);
    }
}
