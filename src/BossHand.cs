/*
 * Handles contact from one of the boss's hands. It knocks the player back while hitting is armed,
 * and it damages its BossController once when it strikes the boss head while boss damage is armed.
 * It also asks the owner for stomp particles, hurt particles and splash sounds. Callers arm the
 * two flags through SetCanHit and SetCanDamageBoss. A Ground collision disarms player hits, and a
 * boss hit disarms boss damage, so each arming gives at most one boss hit. A short timer throttles
 * the dust spawned while the hand slides along the ground.
 */
using System;
using UnityEngine;

public class BossHand : MonoBehaviour
{
    [Header("On Hit")]
    [SerializeField] float fuerzaEmpuje = 150;

    [SerializeField] Rigidbody rb;

    [SerializeField] BossController BossOwner;

    /// <summary>
    /// Arms knockback on the player; the first Ground contact in OnCollisionEnter clears it.
    /// </summary>
    bool canHit;

    /// <summary>
    /// Arms a single Damage call on the owner; TryHitBoss clears it as soon as it is used.
    /// </summary>
    bool canDamageBoss;

    /// <summary>
    /// Cooldown in seconds between slide particles in OnCollisionStay; ManageTimers counts it down
    /// to zero or slightly below.
    /// </summary>
    float auxTimer;

    // Update is called once per frame
    void Update()
    {
        ManageTimers();
    }

    void ManageTimers()
    {
        // reduce timer
        if (auxTimer > 0)
            auxTimer -= Time.deltaTime;
    }

    public void SetCanHit(bool canHit)
    {
        this.canHit = canHit;
    }

    public void SetCanDamageBoss(bool canDamageBoss)
    {
        this.canDamageBoss = canDamageBoss;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("BossHead"))
        {
            TryHitBoss(collision);
        }

        // Runs for every collision; TryHit does its own tag and flag checks.
        TryHit(collision.gameObject);

        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            SpawnCollisionParticles(collision);
            // Contact with the ground ends the hit window, so a hand resting on the floor
            // afterwards no longer pushes the player through OnCollisionStay.
            canHit = false;
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            SpawnCollisionParticles(collision);
        }

    }

    void SpawnCollisionParticles(Collision collision)
    {
        // Particles go at the average of all contact points, for example contacts (0,0,0) and
        // (2,0,4) give (1,0,2).
        if (collision.contactCount > 0)
        {
            Vector3 collisionPoint = collision.GetContact(0).point;
            // for by the amount of contacts
            for (int i = 1; i < collision.contactCount; i++)
            {
                collisionPoint += collision.GetContact(i).point;
            }
            collisionPoint /= collision.contactCount;

            Quaternion collisionRotation = Quaternion.identity;
            // LookRotation needs a non-zero direction, so a zero impulse keeps the identity
            // rotation.
            if (collision.GetContact(0).impulse != Vector3.zero)
            {
                collisionRotation = Quaternion.LookRotation(collision.GetContact(0).impulse);
            }

            BossOwner.SpawnStompParticles(collisionPoint, collisionRotation);
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("BossHead"))
        {
            TryHitBoss(collision);
        }

        // Slide dust only appears on ground, when horizontal x speed exceeds 7 and at least one
        // contact exists.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground")
            && Math.Abs(rb.linearVelocity.x) > 7
            && collision.contactCount > 0)
        {
            // The contact must be below the hand's pivot, and the cooldown must have expired.
            if (collision.GetContact(0).point.y < transform.position.y &&
            auxTimer <= 0)
            {
                // Dust is placed under the hand's centre at the contact height, not at the contact
                // point itself.
                Vector3 collisionPoint = transform.position;
                collisionPoint.y = collision.GetContact(0).point.y;
                
                Quaternion collisionRotation = Quaternion.identity;
                if (collision.GetContact(0).impulse != Vector3.zero)
                {
                    collisionRotation = Quaternion.LookRotation(collision.GetContact(0).impulse);
                }

                BossOwner.SpawnStompParticles(collisionPoint, collisionRotation);
                // Allows at most about five dust bursts per second while sliding.
                auxTimer = .2f;
            }
        }

        TryHit(collision.gameObject);
    }

    void TryHitBoss(Collision collision)
    {
        if (canDamageBoss)
        {
            if (collision.contactCount > 0)
            {
                Quaternion collisionRotation = Quaternion.identity;
                if (collision.GetContact(0).impulse != Vector3.zero)
                {
                    collisionRotation = Quaternion.LookRotation(collision.GetContact(0).impulse);
                }
                BossOwner.SpawnHurtParticles(collision.GetContact(0).point, collisionRotation);
            }
            // Stops the hand where it struck the head.
            rb.linearVelocity = Vector3.zero;
            BossOwner.Damage();
            // OnCollisionStay calls TryHitBoss on every physics step while touching the head, so
            // clearing the flag here keeps it to one Damage per arming.
            canDamageBoss = false;
        }
    }

    void TryHit(GameObject gameObject)
    {
        if (gameObject.CompareTag("Player") && canHit)
        {
            // A player whose transform is a child of this hand is never pushed.
            if (gameObject.transform.parent == this.transform)
                return;

            PlayerController controller = gameObject.GetComponent<PlayerController>();

            // Only a player below the hand's pivot is pushed; one standing above it is left alone.
            if (controller.transform.position.y >= this.transform.position.y)
                return;

            // dirección del empuje
            Vector3 direccionEmpuje = controller.transform.position - this.transform.position;

            // The push is computed on the horizontal plane first.
            direccionEmpuje.y = 0;

            // Hacer que el regreso se haga hacia atrás
            if (direccionEmpuje.magnitude <= .8f)
            {
                direccionEmpuje = new Vector3(0, 0, -1);
            }
            else
            {
                direccionEmpuje = direccionEmpuje.normalized;
            }

            // Adds upward lift before the final normalisation.
            direccionEmpuje.y = .3f;

            // Forces some backward motion: (1,0.3,0.1) becomes (1,0.3,-0.3) before normalising.
            // The force is 0.3 × fuerzaEmpuje, which is 45 with the default 150.
            if (Math.Abs(direccionEmpuje.z) < .3f)
            {
                direccionEmpuje.z = -.3f;
            }

            // Aplicada a la dirección del empuje
            controller.EstablecerEmpujeDireccion(fuerzaEmpuje * .3f, direccionEmpuje.normalized, true);

            // After a hit, the player's Rigidbody stops colliding with anything on the Enemy
            // layer.
            gameObject.GetComponent<Rigidbody>().excludeLayers = LayerMask.GetMask("Enemy");
        }

    }

    /// <summary>
    /// A splash plays both on entering and on leaving water, but only while the boss is active.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Water")
            && BossOwner.BossActive)
        {
            BossOwner.PlaySplashSound(transform.position);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Water")
            && BossOwner.BossActive)
        {
            BossOwner.PlaySplashSound(transform.position);
        }
    }
}
