using System.Collections;
using UnityEngine;

public static class AnimationOneShot
{
    /// <summary>
    /// Enables the animator, plays the state once from its start and disables the animator at its end.
    /// </summary>
    public static void PlayAnimationOneShot(MonoBehaviour owner, Animator animator, string stateName)
    {
        owner.StartCoroutine(playOnce(animator, stateName));
    }

    private static IEnumerator playOnce(Animator animator, string stateName)
    {
        animator.enabled = true;
        animator.Play(stateName, 0, 0f);
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
        animator.enabled = false;
    }
}
