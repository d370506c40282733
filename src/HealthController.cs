/*
 * Tracks hit points for a player tank, enemy tank or SAM site and handles its death. Update keeps
 * an enemy's or SAM's health bar over it on screen. getHitWithDamage lowers health, updates the
 * bar and sounds, and at zero spawns an explosion and schedules DelayedDestroy. DelayedDestroy
 * pays the kill reward, strips the unit's AI, physics and weapons, blackens it and flings the gun
 * and turret off. A coroutine then removes the object after TimeToReclaim seconds, and other
 * components learn of hits and death through onDeath and the SendMessage hooks.
 */
using UnityEngine;
using System.Collections;

public class HealthController : MonoBehaviour
{
    private Camera MainCameraObject;
    public float damage = 10f;
    public float health = 100f;
    public AudioClip ac;
    public GameObject HealthBarSlider;
    public System.Action onDeath = () => { };
    public GameObject explosionParticle;
    private float totalHealth;
    public FillerBar healthBar;
    public int killGoldValue;
    static System.Action adt;
    public int killCashValue = 700;
    public bool IsShieldActive = false;
    public Renderer[] toBlackenOnDeath;
    public Color deadColor = Color.black;
    public GameObject gun;
    public GameObject turret;
    public Vector3 forceVectorGun;
    public Vector3 forceVectorTurret;
    public GameObject[] ObjectsToDisable;
    private float TimeToReclaim = 5;
    /// <summary>
    /// Starting health, captured once in Start and used as the denominator for the bar fraction.
    /// </summary>
    public float TotalHealth
    {
        get
        {
            return totalHealth;
        }

    }

    // Use this for initialization
    void Start()
    {
        MainCameraObject = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Camera>();
        totalHealth = health;
    }

    // Update is called once per frame
    void Update()
    {
        // Only enemy units carry an on-screen bar. The world position is projected to screen
        // pixels and shifted 20 left and up by a fortieth of the screen height. A z of zero or
        // less means the unit is behind the camera, so the bar is hidden.
        if (gameObject.CompareTag("EnemyTank") || gameObject.CompareTag("SAM"))
        {
            Vector3 pos = MainCameraObject.WorldToScreenPoint(gameObject.transform.position);
            HealthBarSlider.transform.localPosition = new Vector3(pos.x - 20, pos.y + (Screen.height / 40), -1);
            if (pos.z > 0)
            {
                HealthBarSlider.SetActive(true);
            }
            else
            {
                HealthBarSlider.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Once health is at or below zero, later hits return at once, so the explosion and
    /// DelayedDestroy are scheduled only once. An active shield absorbs the whole hit.
    /// </summary>
    public void getHitWithDamage(float damage)
    {
        if (health <= 0)
        {
            return;
        }
        if (IsShieldActive)
        {
            return; //means we are in invulnerability mode;
        }
        health -= damage;

        // The slider shows the remaining fraction: health 100 of 100 hit for 10 sets 0.9.
        HealthBarSlider.GetComponent<UISlider>().value = health / totalHealth;

        if (gameObject.CompareTag("PlayerTank"))
        {
            FindObjectOfType<Tank3DSoundManager>().Stop(Tank3DSoundManager.Sound.TankFire);

        }
        FindObjectOfType<Tank3DSoundManager>().Play(Tank3DSoundManager.Sound.HitExplosion);
        // An enemy that is dying, or below its AI's minHealthForHelp, calls for help when its AI
        // allows it.
        if (gameObject.CompareTag("EnemyTank"))
        {
            if (health <= 0)
            {
                if (GetComponentInChildren<AIController>().canCallForHelp)
                {
                    Debug.Log("calling for help");

                    callHelpingNPC();
                }

                Instantiate(explosionParticle, transform.position, transform.rotation);
                Invoke("DelayedDestroy", 0.2f);

            }
            else if (health <= GetComponentInChildren<AIController>().minHealthForHelp && GetComponentInChildren<AIController>().canCallForHelp)
            {
                Debug.Log("calling for help");

                callHelpingNPC();
            }
        }

        else if (gameObject.CompareTag("PlayerTank"))
        {

            if (health <= 0)
            {

                Instantiate(explosionParticle, transform.position, transform.rotation);
                Invoke("DelayedDestroy", 0.2f);


            }
        }
        else if (gameObject.CompareTag("SAM"))
        {
            if (health <= 0)
            {
                Instantiate(explosionParticle, transform.position, transform.rotation);
                Invoke("DelayedDestroy", 0.2f);
            }
        }


        if (healthBar != null)
        {
            healthBar.updateBar(health);
        }
        if (health <= 0)

        {
            SendMessage("HealthControllerDeathHook", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            SendMessage("HealthControllerHitHook", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends every EnemyTank whose AI has canGoForHelp and a matching batchId toward where the
    /// player tank stands at this moment. The batch to match is this unit's own batchId, or
    /// batchIdForHelp when helperIsDifferentBatch is set. This unit still carries its tag here, so
    /// it can match too.
    /// </summary>
    private void callHelpingNPC()
    {

        GameObject[] npcs = GameObject.FindGameObjectsWithTag("EnemyTank");
        foreach (GameObject npc in npcs)
        {
            int batchvalue = GetComponentInChildren<AIController>().batchId;
            if (GetComponentInChildren<AIController>().helperIsDifferentBatch)
            {
                batchvalue = GetComponentInChildren<AIController>().batchIdForHelp;
            }
            if (npc.GetComponentInChildren<AIController>().canGoForHelp && npc.GetComponentInChildren<AIController>().batchId == batchvalue)
            {
                Debug.Log(npc.name);
                Vector3 playerTankPosition = GameObject.FindGameObjectWithTag("PlayerTank").transform.position;
                npc.GetComponent<NavMeshAgent>().SetDestination(playerTankPosition);
            }
        }
    }

    /// <summary>
    /// Runs 0.2 s after the killing hit. Anything but the player tank adds killCashValue and
    /// killGoldValue to the shared totals before onDeath fires.
    /// </summary>
    private void DelayedDestroy()
    {
        if (!CompareTag("PlayerTank"))
        {
            Constants.currentCash += killCashValue;
            Constants.currentCoin += killGoldValue;
        }
        onDeath();
        Destroy(HealthBarSlider);
        // Enemy tanks lose their AI child and NavMeshAgent so the wreck stops acting and moving.
        if (CompareTag("EnemyTank"))
        {
            Destroy(transform.FindChild("AIController").gameObject);
            Destroy(GetComponent<NavMeshAgent>());
        }
        for (int i = 0; i < toBlackenOnDeath.Length; i++)
        {
            for (int j = 0; j < toBlackenOnDeath[i].materials.Length; j++)
            {
                toBlackenOnDeath[i].materials[j].color = deadColor;
            }
        }
        // Clearing the tag takes the wreck out of tag lookups such as the help search, and stops
        // Update from positioning the slider destroyed above.
        tag = string.Empty;
        TankController tankController = GetComponent<TankController>();
        // Objects with a TankController are frozen, with the turret collider, child particle
        // systems and rockets switched off. Anything else is handled as a SAM site whose
        // controllers, colliders and cannons are shut down.
        if (tankController != null)
        {
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            if (tankController.TankTurret != null)
            {
                tankController.TankTurret.collider.enabled = false;
            }
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                particle.gameObject.SetActive(false);
            }
            RocketController[] objectsToRemove = GetComponentsInChildren<RocketController>();
            foreach (var rocket in objectsToRemove)
            {
                rocket.gameObject.SetActive(false);
            }
        }
        else
        {
            Tank3DSAMController[] SAMs = GetComponentsInChildren<Tank3DSAMController>();
            foreach (var sam in SAMs)
            {
                sam.enabled = false;
                sam.collider.enabled = false;
            }
            Tank3DSAMCannon[] cannons = GetComponentsInChildren<Tank3DSAMCannon>();
            foreach (var cannon in cannons)
            {
                cannon.Deactivate();
            }
        }
        const int minrand = -10;
        const int maxrand = 10;
        // Gun and turret become loose physics bodies once; the Rigidbody check stops a second pass
        // from adding components again. Random.Range on ints returns -10 to 9, so the sideways
        // impulse varies while y keeps its inspector value.
        if (gun != null && gun.GetComponent<Rigidbody>() == null)
        {
            gun.AddComponent<Rigidbody>();
            gun.AddComponent<BoxCollider>();
            forceVectorGun.Set(Random.Range(minrand, maxrand), forceVectorGun.y, Random.Range(minrand, maxrand));
            gun.rigidbody.AddForce(forceVectorGun, ForceMode.Impulse);
        }
        if (turret != null && turret.GetComponent<Rigidbody>() == null)
        {
            turret.AddComponent<Rigidbody>();
            turret.AddComponent<BoxCollider>();
            forceVectorTurret.Set(Random.Range(minrand, maxrand), forceVectorTurret.y, Random.Range(minrand, maxrand));
            turret.rigidbody.AddForce(forceVectorTurret, ForceMode.Impulse);
        }


        StartCoroutine(DestroyAfterTime());


    }

    /// <summary>
    /// Removes the wreck TimeToReclaim seconds, 5 by default, after DelayedDestroy starts it.
    /// </summary>
    IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(TimeToReclaim);
        Destroy(gameObject);
    }



}
