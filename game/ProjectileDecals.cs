/*
 * Runs one projectile object that flies, looks just ahead for what it is about to hit, and then
 * becomes a mark stuck to that surface. Start caches the player list holder, this object's mesh,
 * its trail and its particle child, and picks a starting variant index for each surface kind.
 * While beingFired is true, Update measures travel from firingPosition, halts the projectile past
 * projectileRange, and otherwise casts a short ray along its forward axis. On a tagged hit it
 * freezes the rigidbody, sits on the surface, selects the next rectangle of a texture atlas, swaps
 * material, starts a matching particle effect and pushes the hit body. While not fired, a rendered
 * mark that no camera sees is hidden once a player is farther away than resetDistance.
 */
using System;
using UnityEngine;

[Serializable]
public class ProjectileDecals : MonoBehaviour
{
    /// <summary>
    /// Object expected to carry the ProjectileList component whose allPlayers collection Update
    /// measures distances against.
    /// </summary>
    public GameObject projectileManager;

    public ProjectileList projectileList;

    /// <summary>
    /// Filled in Start with the ProjectileDecals found on this same GameObject, which is this
    /// component unless the object carries more than one.
    /// </summary>
    public ProjectileDecals projectileDecals;

    /// <summary>
    /// Child transform named "Particles"; its ProjectileParticles script holds one effect object
    /// per surface kind, activated on impact.
    /// </summary>
    public Transform particles;

    public ProjectileParticles particleScript;

    /// <summary>
    /// Child transform named "Trail"; its TrailRenderer is switched off whenever the projectile
    /// stops, so no streak lingers on a parked or stuck projectile.
    /// </summary>
    public Transform trail;

    public TrailRenderer trailRenderer;

    /// <summary>
    /// True only while the projectile is in flight; it gates the range check and the raycast, and
    /// every stop path sets it back to false.
    /// </summary>
    public bool beingFired;

    /// <summary>
    /// Cleared on each impact and never set true here, so any other reader sees a stuck projectile
    /// as not available.
    /// </summary>
    public bool available;

    /// <summary>
    /// Atlas material for bullet holes; the general, concrete, metal, wood and glass branches
    /// select rectangles of it through mesh UVs.
    /// </summary>
    public Material bulletHolesMaterial;

    /// <summary>
    /// Atlas material for blood marks, used by the limb and head/body branches, whose UV rectangles
    /// are each a quarter of the texture.
    /// </summary>
    public Material bloodMaterial;

    /// <summary>
    /// Number of variants per surface kind; each count is the wrap point for its cycling index, and
    /// only indices 0 to 2 (0 to 1 for blood) have a UV rectangle written below.
    /// </summary>
    public int generalMaterials;

    public int concreteMaterials;

    public int metalMaterials;

    public int woodMaterials;

    public int glassMaterials;

    public int bloodMaterials;

    public int bloodLargeMaterials;

    /// <summary>
    /// This object's own mesh, fetched from the MeshFilter, whose UVs are rewritten at each impact
    /// to show a different atlas rectangle.
    /// </summary>
    public Mesh mesh;

    /// <summary>
    /// Scratch UV array sized to the mesh's vertex count, because Mesh.uv only accepts an array of
    /// that length; the impact code writes entries 0 to 3, so the mesh needs at least four
    /// vertices.
    /// </summary>
    public Vector2[] uvs;

    /// <summary>
    /// Current variant index for each surface: 1 general, 2 concrete, 3 metal, 4 wood, 5 glass, 6
    /// small blood, 7 large blood.
    /// </summary>
    public int randomMaterial1;

    public int randomMaterial2;

    public int randomMaterial3;

    public int randomMaterial4;

    public int randomMaterial5;

    public int randomMaterial6;

    public int randomMaterial7;

    /// <summary>
    /// Distance along the surface normal at which a mark is placed, so it sits just above the
    /// surface rather than inside or flush with it.
    /// </summary>
    public float offsetFromSurface;

    /// <summary>
    /// Length of the forward ray cast each frame; a hit is only seen once the surface is within
    /// this many units ahead.
    /// </summary>
    public float raycastDistance;

    /// <summary>
    /// Distance beyond which an unseen, parked mark is hidden by the first block of Update.
    /// </summary>
    public float resetDistance;

    /// <summary>
    /// Magnitude of the push applied to a hit rigidbody at the impact point.
    /// </summary>
    public float projectileForce;

    /// <summary>
    /// Maximum travel from firingPosition; reaching it stops the projectile without leaving a mark.
    /// </summary>
    public float projectileRange;

    /// <summary>
    /// Start point of the current shot; it must be set before beingFired becomes true, since travel
    /// is measured from it every frame.
    /// </summary>
    public Vector3 firingPosition;

    /// <summary>
    /// Straight-line distance from firingPosition this frame, held at 0 while not fired.
    /// </summary>
    public float distanceFired;

    /// <summary>
    /// Cached transform of this object, used for all movement, rotation, parenting and ray origins.
    /// </summary>
    public Transform Projectile;

    /// <summary>
    /// Sets defaults for three tuning values; values serialized on the component replace these when
    /// Unity loads it.
    /// </summary>
    public ProjectileDecals()
    {
        this.offsetFromSurface = 0.001f;
        this.raycastDistance = 1f;
        this.resetDistance = 20f;
    }

    /// <summary>
    /// Caches references and seeds the per-surface indices; it needs projectileManager assigned and
    /// two children named "Particles" and "Trail" carrying the components fetched below.
    /// </summary>
    public virtual void Start()
    {
        this.Projectile = this.transform;
        this.projectileList = this.projectileManager.GetComponent<ProjectileList>();
        this.projectileDecals = this.GetComponent<ProjectileDecals>();
        // Reading MeshFilter.mesh gives this object its own mesh instance, so the UV edits made at
        // impact change only this projectile's mark.
        this.mesh = this.GetComponent<MeshFilter>().mesh;
        this.uvs = new Vector2[mesh.vertices.Length];
        // Integer Random.Range excludes its upper bound, so each index starts between 0 and count
        // minus 1; with a count of 0 it returns 0. Because the impact code increments before use,
        // the first mark shows the variant after this one.
        this.randomMaterial1 = UnityEngine.Random.Range(0, this.generalMaterials);
        this.randomMaterial2 = UnityEngine.Random.Range(0, this.concreteMaterials);
        this.randomMaterial3 = UnityEngine.Random.Range(0, this.metalMaterials);
        this.randomMaterial4 = UnityEngine.Random.Range(0, this.woodMaterials);
        this.randomMaterial5 = UnityEngine.Random.Range(0, this.glassMaterials);
        this.randomMaterial6 = UnityEngine.Random.Range(0, this.bloodMaterials);
        this.randomMaterial7 = UnityEngine.Random.Range(0, this.bloodLargeMaterials);
        this.particles = this.Projectile.Find("Particles");
        this.particleScript = this.particles.GetComponent<ProjectileParticles>();
        this.trail = this.Projectile.Find("Trail");
        this.trailRenderer = this.trail.GetComponent<TrailRenderer>();
    }

    /// <summary>
    /// Runs two independent checks each frame: hiding an unseen idle mark, then, while fired, the
    /// range limit and the forward raycast that turns the projectile into a mark.
    /// </summary>
    public virtual void Update()
    {
        // Applies only to an idle object whose renderer is on but not seen by any camera, which is
        // the state a stuck mark is left in.
        if (!this.beingFired && this.GetComponent<Renderer>().enabled == true && !this.GetComponent<Renderer>().isVisible)
        {
            // Each player is tested on its own, so the mark is hidden as soon as any single player
            // is beyond resetDistance, even if another player is close.
            foreach (Transform player in projectileList.allPlayers)
            {
                float distance = Vector3.Distance(player.position, this.Projectile.position);
                // Written as a negated comparison, this is true when the distance exceeds
                // resetDistance; with resetDistance 20 a player at 25 hides the mark, a player at
                // 20 does not.
                if (!(distance <= this.resetDistance))
                {
                    // Hiding makes the rigidbody kinematic and turns off trail and renderer, and
                    // it leaves the parent and the available flag as they are.
                    this.GetComponent<Rigidbody>().isKinematic = true;
                    this.trailRenderer.enabled = false;
                    this.GetComponent<Renderer>().enabled = false;
                    this.beingFired = false;
                }
            }
        }
        // Travel is reset while idle, so a stale distance from the last shot never counts against
        // the next one.
        if (!this.beingFired)
        {
            this.distanceFired = 0f;
        }
        else
        {
            // Example: fired from (0,0,0) and now at (0,0,120) with projectileRange 100,
            // distanceFired is 120 and the projectile is halted below.
            this.distanceFired = Vector3.Distance(this.firingPosition, this.Projectile.position);
            // Halting sets isKinematic, so the raycast block that follows is skipped for the rest
            // of this frame.
            if (this.distanceFired >= this.projectileRange)
            {
                this.GetComponent<Rigidbody>().isKinematic = true;
                this.trailRenderer.enabled = false;
                this.GetComponent<Renderer>().enabled = false;
                this.beingFired = false;
            }
            // A kinematic rigidbody marks a projectile that has already stopped this frame or
            // earlier, so only a still moving one looks ahead.
            if (!this.GetComponent<Rigidbody>().isKinematic)
            {
                RaycastHit rayHit = new RaycastHit();
                // Draws the same ray used for the hit test, visible only in the editor's Scene
                // view.
                Debug.DrawRay(this.Projectile.position, this.Projectile.forward * this.raycastDistance, Color.red);
                // The ray follows the transform's forward axis, not the rigidbody's velocity, and
                // is up to raycastDistance long; with no hit the projectile keeps flying and tries
                // again next frame.
                if (Physics.Raycast(this.Projectile.position, this.Projectile.forward, out rayHit, this.raycastDistance))
                {
                    // Tags choose the surface kind; every branch shares the same sticking steps
                    // and then differs in atlas, material and particle effect.
                    if (rayHit.transform.CompareTag("Concrete"))
                    {
                        // Making the rigidbody kinematic stops physics from moving the projectile
                        // any further, so it stays where it is placed below.
                        this.GetComponent<Rigidbody>().isKinematic = true;
                        this.trailRenderer.enabled = false;
                        // LookRotation of the normal points the projectile's forward axis out of
                        // the surface, so the flat mark lies along the surface.
                        this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                        // Adds a random whole-degree roll from 10 to 339 around that axis, so
                        // repeated marks on one surface do not all face the same way.
                        float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                        Vector3 eulerAngles = this.Projectile.eulerAngles;
                        eulerAngles.z = z;
                        this.Projectile.eulerAngles = eulerAngles;
                        // Example: hit point (2,0,5), normal (0,1,0) and offset 0.001 place the
                        // mark at (2,0.001,5).
                        this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                        // Parenting to the hit transform makes the mark follow that object when it
                        // moves.
                        this.Projectile.parent = rayHit.transform;
                        this.beingFired = false;
                        this.available = false;
                        // Steps to the next variant and wraps; with concreteMaterials 3, index 2
                        // becomes 3 and wraps to 0, so marks cycle 0, 1, 2, 0.
                        this.randomMaterial2 = this.randomMaterial2 + 1;
                        if (this.randomMaterial2 >= this.concreteMaterials)
                            this.randomMaterial2 = 0;
                        // Each entry is a (u,v) corner of one atlas rectangle: 0 is (minU,maxV), 1
                        // is (maxU,minV), 2 is (minU,minV), 3 is (maxU,maxV). An index with no
                        // case here leaves the previous UVs in place.
                        if (this.randomMaterial2 == 0)
                        {
                            this.uvs[0] = new Vector2(0.0f, 0.999f);
                            this.uvs[1] = new Vector2(0.24f, 0.76f);
                            this.uvs[2] = new Vector2(0.0f, 0.76f);
                            this.uvs[3] = new Vector2(0.24f, 0.999f);
                        }
                        else if (this.randomMaterial2 == 1)
                        {
                            this.uvs[0] = new Vector2(0.26f, 0.999f);
                            this.uvs[1] = new Vector2(0.51f, 0.76f);
                            this.uvs[2] = new Vector2(0.26f, 0.76f);
                            this.uvs[3] = new Vector2(0.51f, 0.999f);
                        }
                        else if (this.randomMaterial2 == 2)
                        {
                            this.uvs[0] = new Vector2(0.52f, 0.999f);
                            this.uvs[1] = new Vector2(0.75f, 0.76f);
                            this.uvs[2] = new Vector2(0.52f, 0.76f);
                            this.uvs[3] = new Vector2(0.75f, 0.999f);
                        }
                        // The whole array must be assigned back to the mesh; changing uvs entries
                        // alone does not update what is drawn.
                        this.mesh.uv = this.uvs;
                        this.GetComponent<Renderer>().material = this.bulletHolesMaterial;
                        this.GetComponent<Renderer>().enabled = true;
                        // Activates the concrete effect object under the Particles child.
                        this.particleScript.concrete.SetActive(true);
                        // Without a rigidbody on the hit object there is nothing to push, and
                        // returning here ends Update since nothing else follows.
                        if (rayHit.rigidbody == null)
                            return;
                        // After the rotation above, the projectile's back direction points into
                        // the surface, so the force pushes the hit body away from the shooter side
                        // at the impact point.
                        rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                    }
                    else if (rayHit.transform.CompareTag("Metal"))
                    {
                        this.GetComponent<Rigidbody>().isKinematic = true;
                        this.trailRenderer.enabled = false;
                        this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                        float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                        Vector3 eulerAngles = this.Projectile.eulerAngles;
                        eulerAngles.z = z;
                        this.Projectile.eulerAngles = eulerAngles;
                        this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                        this.Projectile.parent = rayHit.transform;
                        this.beingFired = false;
                        this.available = false;
                        // Metal cycles its own index against metalMaterials, so concrete and metal
                        // variants advance independently.
                        this.randomMaterial3 = this.randomMaterial3 + 1;
                        if (this.randomMaterial3 >= this.metalMaterials)
                            this.randomMaterial3 = 0;
                        if (this.randomMaterial3 == 0)
                        {
                            this.uvs[0] = new Vector2(0.025f, 0.53f);
                            this.uvs[1] = new Vector2(0.23f, 0.35f);
                            this.uvs[2] = new Vector2(0.025f, 0.35f);
                            this.uvs[3] = new Vector2(0.23f, 0.53f);
                        }
                        else if (this.randomMaterial3 == 1)
                        {
                            this.uvs[0] = new Vector2(0.24f, 0.53f);
                            this.uvs[1] = new Vector2(0.42f, 0.35f);
                            this.uvs[2] = new Vector2(0.24f, 0.35f);
                            this.uvs[3] = new Vector2(0.42f, 0.53f);
                        }
                        else if (this.randomMaterial3 == 2)
                        {
                            this.uvs[0] = new Vector2(0.15f, 0.36f);
                            this.uvs[1] = new Vector2(0.34f, 0.17f);
                            this.uvs[2] = new Vector2(0.15f, 0.17f);
                            this.uvs[3] = new Vector2(0.34f, 0.36f);
                        }
                        this.mesh.uv = this.uvs;
                        this.GetComponent<Renderer>().material = this.bulletHolesMaterial;
                        this.GetComponent<Renderer>().enabled = true;
                        // Metal shows the spark effect instead of a surface-named one.
                        this.particleScript.spark.SetActive(true);
                        if (rayHit.rigidbody == null)
                            return;
                        rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                    }
                    else if (rayHit.transform.CompareTag("Wood"))
                    {
                        this.GetComponent<Rigidbody>().isKinematic = true;
                        this.trailRenderer.enabled = false;
                        this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                        float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                        Vector3 eulerAngles = this.Projectile.eulerAngles;
                        eulerAngles.z = z;
                        this.Projectile.eulerAngles = eulerAngles;
                        this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                        this.Projectile.parent = rayHit.transform;
                        this.beingFired = false;
                        this.available = false;
                        // Wood uses the lowest row of the same atlas; two of its rectangles reach
                        // slightly below v = 0.
                        this.randomMaterial4 = this.randomMaterial4 + 1;
                        if (this.randomMaterial4 >= this.woodMaterials)
                            this.randomMaterial4 = 0;
                        if (this.randomMaterial4 == 0)
                        {
                            this.uvs[0] = new Vector2(0.0f, 0.205f);
                            this.uvs[1] = new Vector2(0.205f, 0.0f);
                            this.uvs[2] = new Vector2(0.0f, 0.0f);
                            this.uvs[3] = new Vector2(0.205f, 0.205f);
                        }
                        else if (this.randomMaterial4 == 1)
                        {
                            this.uvs[0] = new Vector2(0.24f, 0.185f);
                            this.uvs[1] = new Vector2(0.48f, -0.01f);
                            this.uvs[2] = new Vector2(0.24f, -0.01f);
                            this.uvs[3] = new Vector2(0.48f, 0.185f);
                        }
                        else if (this.randomMaterial4 == 2)
                        {
                            this.uvs[0] = new Vector2(0.48f, 0.222f);
                            this.uvs[1] = new Vector2(0.718f, -0.01f);
                            this.uvs[2] = new Vector2(0.48f, -0.01f);
                            this.uvs[3] = new Vector2(0.718f, 0.222f);
                        }
                        this.mesh.uv = this.uvs;
                        this.GetComponent<Renderer>().material = this.bulletHolesMaterial;
                        this.GetComponent<Renderer>().enabled = true;
                        this.particleScript.wood.SetActive(true);
                        if (rayHit.rigidbody == null)
                            return;
                        rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                    }
                    else if (rayHit.transform.CompareTag("Dirt"))
                    {
                        this.GetComponent<Rigidbody>().isKinematic = true;
                        this.trailRenderer.enabled = false;
                        this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                        float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                        Vector3 eulerAngles = this.Projectile.eulerAngles;
                        eulerAngles.z = z;
                        this.Projectile.eulerAngles = eulerAngles;
                        this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                        this.Projectile.parent = rayHit.transform;
                        this.beingFired = false;
                        this.available = false;
                        // Dirt sticks and freezes the projectile like the other branches but
                        // disables the renderer, so only the dirt particles show and no UVs or
                        // material change.
                        this.GetComponent<Renderer>().enabled = false;
                        this.particleScript.dirt.SetActive(true);
                        if (rayHit.rigidbody == null)
                            return;
                        rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                    }
                    else if (rayHit.transform.CompareTag("Paper"))
                    {
                        this.GetComponent<Rigidbody>().isKinematic = true;
                        this.trailRenderer.enabled = false;
                        this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                        float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                        Vector3 eulerAngles = this.Projectile.eulerAngles;
                        eulerAngles.z = z;
                        this.Projectile.eulerAngles = eulerAngles;
                        this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                        this.Projectile.parent = rayHit.transform;
                        this.beingFired = false;
                        this.available = false;
                        // Paper likewise leaves no visible mark, only the paper particle effect.
                        this.GetComponent<Renderer>().enabled = false;
                        this.particleScript.paper.SetActive(true);
                        if (rayHit.rigidbody == null)
                            return;
                        rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                    }
                    else if (rayHit.transform.CompareTag("Glass"))
                    {
                        this.GetComponent<Rigidbody>().isKinematic = true;
                        this.trailRenderer.enabled = false;
                        this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                        float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                        Vector3 eulerAngles = this.Projectile.eulerAngles;
                        eulerAngles.z = z;
                        this.Projectile.eulerAngles = eulerAngles;
                        this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                        this.Projectile.parent = rayHit.transform;
                        this.beingFired = false;
                        this.available = false;
                        // Glass rectangles come from the right side of the atlas, and the second
                        // one is smaller than the others.
                        this.randomMaterial5 = this.randomMaterial5 + 1;
                        if (this.randomMaterial5 >= this.glassMaterials)
                            this.randomMaterial5 = 0;
                        if (this.randomMaterial5 == 0)
                        {
                            this.uvs[0] = new Vector2(0.75f, 1f);
                            this.uvs[1] = new Vector2(1f, 0.77f);
                            this.uvs[2] = new Vector2(0.75f, 0.77f);
                            this.uvs[3] = new Vector2(1f, 1f);
                        }
                        else if (this.randomMaterial5 == 1)
                        {
                            this.uvs[0] = new Vector2(0.63f, 0.37f);
                            this.uvs[1] = new Vector2(0.78f, 0.21f);
                            this.uvs[2] = new Vector2(0.63f, 0.21f);
                            this.uvs[3] = new Vector2(0.78f, 0.37f);
                        }
                        else if (this.randomMaterial5 == 2)
                        {
                            this.uvs[0] = new Vector2(0.75f, 0.25f);
                            this.uvs[1] = new Vector2(1f, 0.0f);
                            this.uvs[2] = new Vector2(0.75f, 0.0f);
                            this.uvs[3] = new Vector2(1f, 0.25f);
                        }
                        this.mesh.uv = this.uvs;
                        this.GetComponent<Renderer>().material = this.bulletHolesMaterial;
                        this.GetComponent<Renderer>().enabled = true;
                        this.particleScript.glass.SetActive(true);
                        if (rayHit.rigidbody == null)
                            return;
                        rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                    }
                    else if (rayHit.transform.CompareTag("Water"))
                    {
                        // Water hides the projectile and plays the water effect but, unlike the
                        // other branches, never pushes a rigidbody on the hit object.
                        this.GetComponent<Rigidbody>().isKinematic = true;
                        this.trailRenderer.enabled = false;
                        this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                        float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                        Vector3 eulerAngles = this.Projectile.eulerAngles;
                        eulerAngles.z = z;
                        this.Projectile.eulerAngles = eulerAngles;
                        this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                        this.Projectile.parent = rayHit.transform;
                        this.beingFired = false;
                        this.available = false;
                        this.GetComponent<Renderer>().enabled = false;
                        this.particleScript.water.SetActive(true);
                    }
                    else
                    {
                        // Checks run in this order: Arm or Leg gives small blood, then Head or
                        // Body gives large blood, then General gives a generic hole.
                        if (!rayHit.transform.CompareTag("Arm") && !rayHit.transform.CompareTag("Leg"))
                        {
                            if (!rayHit.transform.CompareTag("Head") && !rayHit.transform.CompareTag("Body"))
                            {
                                // Any other tag returns with the projectile still flying, so it
                                // keeps raycasting next frame and can end at a surface further on
                                // or at projectileRange.
                                if (!rayHit.transform.CompareTag("General"))
                                    return;
                                this.GetComponent<Rigidbody>().isKinematic = true;
                                this.trailRenderer.enabled = false;
                                this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                                float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                                Vector3 eulerAngles = this.Projectile.eulerAngles;
                                eulerAngles.z = z;
                                this.Projectile.eulerAngles = eulerAngles;
                                this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                                this.Projectile.parent = rayHit.transform;
                                this.beingFired = false;
                                this.available = false;
                                // General cycles randomMaterial1 against generalMaterials and uses
                                // the middle row of the bullet hole atlas.
                                this.randomMaterial1 = this.randomMaterial1 + 1;
                                if (this.randomMaterial1 >= this.generalMaterials)
                                    this.randomMaterial1 = 0;
                                if (this.randomMaterial1 == 0)
                                {
                                    this.uvs[0] = new Vector2(0.02f, 0.76f);
                                    this.uvs[1] = new Vector2(0.23f, 0.55f);
                                    this.uvs[2] = new Vector2(0.02f, 0.55f);
                                    this.uvs[3] = new Vector2(0.23f, 0.76f);
                                }
                                else if (this.randomMaterial1 == 1)
                                {
                                    this.uvs[0] = new Vector2(0.23f, 0.77f);
                                    this.uvs[1] = new Vector2(0.48f, 0.53f);
                                    this.uvs[2] = new Vector2(0.23f, 0.53f);
                                    this.uvs[3] = new Vector2(0.48f, 0.77f);
                                }
                                else if (this.randomMaterial1 == 2)
                                {
                                    this.uvs[0] = new Vector2(0.47f, 0.77f);
                                    this.uvs[1] = new Vector2(0.69f, 0.55f);
                                    this.uvs[2] = new Vector2(0.47f, 0.55f);
                                    this.uvs[3] = new Vector2(0.69f, 0.77f);
                                }
                                this.mesh.uv = this.uvs;
                                this.GetComponent<Renderer>().material = this.bulletHolesMaterial;
                                this.GetComponent<Renderer>().enabled = true;
                                this.particleScript.generic.SetActive(true);
                                if (rayHit.rigidbody == null)
                                    return;
                                rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                            }
                            else
                            {
                                this.GetComponent<Rigidbody>().isKinematic = true;
                                this.trailRenderer.enabled = false;
                                this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                                float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                                Vector3 eulerAngles = this.Projectile.eulerAngles;
                                eulerAngles.z = z;
                                this.Projectile.eulerAngles = eulerAngles;
                                this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                                this.Projectile.parent = rayHit.transform;
                                this.beingFired = false;
                                this.available = false;
                                // Head and body hits use the large-blood index, which has two
                                // rectangles: the upper and lower right quarters of the blood
                                // atlas.
                                this.randomMaterial7 = this.randomMaterial7 + 1;
                                if (this.randomMaterial7 >= this.bloodLargeMaterials)
                                    this.randomMaterial7 = 0;
                                if (this.randomMaterial7 == 0)
                                {
                                    this.uvs[0] = new Vector2(0.5f, 1f);
                                    this.uvs[1] = new Vector2(1f, 0.5f);
                                    this.uvs[2] = new Vector2(0.5f, 0.5f);
                                    this.uvs[3] = new Vector2(1f, 1f);
                                }
                                else if (this.randomMaterial7 == 1)
                                {
                                    this.uvs[0] = new Vector2(0.5f, 0.5f);
                                    this.uvs[1] = new Vector2(1f, 0.0f);
                                    this.uvs[2] = new Vector2(0.5f, 0.0f);
                                    this.uvs[3] = new Vector2(1f, 0.5f);
                                }
                                this.mesh.uv = this.uvs;
                                // Both blood branches switch to bloodMaterial, so a projectile
                                // that earlier showed a bullet hole is fully retextured.
                                this.GetComponent<Renderer>().material = this.bloodMaterial;
                                this.GetComponent<Renderer>().enabled = true;
                                // Head and body hits play the large blood effect.
                                this.particleScript.bloodBig.SetActive(true);
                                if (rayHit.rigidbody == null)
                                    return;
                                rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                            }
                        }
                        else
                        {
                            this.GetComponent<Rigidbody>().isKinematic = true;
                            this.trailRenderer.enabled = false;
                            this.Projectile.rotation = Quaternion.LookRotation(rayHit.normal);
                            float z = this.Projectile.eulerAngles.z + UnityEngine.Random.Range(10, 340);
                            Vector3 eulerAngles = this.Projectile.eulerAngles;
                            eulerAngles.z = z;
                            this.Projectile.eulerAngles = eulerAngles;
                            this.Projectile.position = rayHit.point + rayHit.normal * this.offsetFromSurface;
                            this.Projectile.parent = rayHit.transform;
                            this.beingFired = false;
                            this.available = false;
                            // Limb hits cycle randomMaterial6 against bloodMaterials, with
                            // rectangles in the left half of the blood atlas.
                            this.randomMaterial6 = this.randomMaterial6 + 1;
                            if (this.randomMaterial6 >= this.bloodMaterials)
                                this.randomMaterial6 = 0;
                            // Index 0 is the upper left quarter, from (0,0.5) to (0.5,1); index 1
                            // is the lower left quarter.
                            if (this.randomMaterial6 == 0)
                            {
                                this.uvs[0] = new Vector2(0.0f, 1f);
                                this.uvs[1] = new Vector2(0.5f, 0.5f);
                                this.uvs[2] = new Vector2(0.0f, 0.5f);
                                this.uvs[3] = new Vector2(0.5f, 1f);
                            }
                            else if (this.randomMaterial6 == 1)
                            {
                                this.uvs[0] = new Vector2(0.0f, 0.5f);
                                this.uvs[1] = new Vector2(0.5f, 0.0f);
                                this.uvs[2] = new Vector2(0.0f, 0.0f);
                                this.uvs[3] = new Vector2(0.5f, 0.5f);
                            }
                            this.mesh.uv = this.uvs;
                            this.GetComponent<Renderer>().material = this.bloodMaterial;
                            this.GetComponent<Renderer>().enabled = true;
                            // Limb hits play the small blood effect and then push the hit body
                            // like the other branches.
                            this.particleScript.bloodSmall.SetActive(true);
                            if (rayHit.rigidbody == null)
                                return;
                            rayHit.rigidbody.AddForceAtPosition(this.projectileForce * this.Projectile.TransformDirection(Vector3.back), rayHit.point);
                        }
                    }
                }
            }
        }
    }
}
