/*
 * Drives a turret's sound, animation, laser scopes and barrel recoil from the TurretRewrite events
 * it subscribes to in Awake. Activate and deactivate play a one-shot animation and sound and
 * switch the child Laser components; each shot plays shootSound. OnStartShoot runs a frame-counted
 * recoil coroutine that pulls the barrels back, thrusts them forward and returns them. Only then
 * does the coroutine call ShootBullet, so the bullet is fired at the end of the recoil.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(TurretRewrite))]
public class TurretEffects : MonoBehaviour
{
    [SerializeField]
    private AudioClip turnOnSound, turnOffSound, shootSound;
    private AudioSource audioSource;
    private Animator animator;
    private TurretRewrite turret;
    [SerializeField]
    private Transform turretBarrels;
    private Vector3 barrelsStart;
    /// <summary>
    /// The running recoil coroutine, or null once it has finished; non-null means a bullet is still
    /// pending.
    /// </summary>
    private Coroutine previousRecoilAnim;
    /// <summary>
    /// Recoil amounts are local distances along Vector3.forward; the durations below count frames,
    /// not seconds.
    /// </summary>
    private const float forwardRecoilAmount = 40f;
    private const float backwardRecoilAmount = 15f;
    private const int backwardForwardRecoilDuration = 3;
    private const int forwardRecoilDuration = 7;
    private const int backwardRecoilDuration = 4;

	// Use this for initialization
	void Awake ()
    {
        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        turret = GetComponent<TurretRewrite>();
        turret.OnShoot += onTurretShoot;
        turret.OnActivate += onTurretActivate;
        turret.OnDeactivate += onTurretDeactivate;
        turret.OnStartShoot += onTurretStartShoot;

        animator.enabled = false;
        // barrelsStart is the rest pose that every recoil starts from and ends on.
        barrelsStart = turretBarrels.localPosition;
    }

    private void onTurretShoot()
    {
        audioSource.PlayOneShot(shootSound);
    }

    private void onTurretStartShoot()
    {
        // Snaps the barrels back to rest so an interrupted recoil leaves no offset.
        turretBarrels.localPosition = barrelsStart;
        if(previousRecoilAnim != null)
        {
            // A new shot that starts before the last recoil ends stops it and fires its bullet
            // now, so that shot is not lost.
            StopCoroutine(previousRecoilAnim);
            turret.ShootBullet();
        }
        previousRecoilAnim = StartCoroutine(turretRecoilAnimation());
    }

    private void onTurretActivate()
    {
        AnimationOneShot.PlayAnimationOneShot(this, animator, "TurretActivate");
        audioSource.PlayOneShot(turnOnSound);
        toggleScopes(true);
    }

    private void onTurretDeactivate()
    {
        AnimationOneShot.PlayAnimationOneShot(this, animator, "TurretDeactivate");
        audioSource.PlayOneShot(turnOffSound);
        toggleScopes(false);
    }

    private void toggleScopes(bool on)
    {
        // Lasers are looked up on every call, so ones added later are included.
        Laser[] lasers = GetComponentsInChildren<Laser>();
        if (lasers.Length > 0)
        {
            foreach(Laser l in lasers)
            {
                l.ToggleLaser(on);
            }
        }
    }

    private IEnumerator turretRecoilAnimation()
    {
        Vector3 barrelsMax = barrelsStart + forwardRecoilAmount * Vector3.forward;
        Vector3 barrelsMin = barrelsStart - backwardRecoilAmount * Vector3.forward;
        for(int i = 0; i < backwardForwardRecoilDuration; ++i)
        {
            // i / 3 gives 0, 1/3 and 2/3, so each lerp stops short of its target and the next
            // phase starts from that target.
            turretBarrels.localPosition = Vector3.Lerp(barrelsStart, barrelsMin, i / (float)(backwardForwardRecoilDuration));
            yield return 0;
        }
        // Uses scaled time, so this pause stretches when Time.timeScale is lowered.
        yield return new WaitForSeconds(0.05f);
        for (int i = 0; i < forwardRecoilDuration; ++i)
        {
            turretBarrels.localPosition = Vector3.Lerp(barrelsMin, barrelsMax, i / (float)(forwardRecoilDuration));
            yield return 0;
        }
        for (int i = 0; i < backwardRecoilDuration; ++i)
        {
            turretBarrels.localPosition = Vector3.Lerp(barrelsMax, barrelsStart, i / (float)(backwardRecoilDuration));
            yield return 0;
        }
        // Forces the exact rest pose, since the last lerp step stops short of it.
        turretBarrels.localPosition = barrelsStart;
        previousRecoilAnim = null;
        turret.ShootBullet();
    }
}
