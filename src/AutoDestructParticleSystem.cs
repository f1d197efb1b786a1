/*
 * Spawns particle prefabs loaded from Resources, either at a world position or as a child of a
 * given object, and makes sure each one carries this component. Once enabled, the component checks
 * its particle system every half second. When the effect has finished, it runs the optional
 * DestroyCall callback and destroys the whole GameObject.
 */
using UnityEngine;
using System.Collections;
[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructParticleSystem : MonoBehaviour
{
    /// <summary>
    /// Optional callback that runs just before the effect's GameObject is destroyed; when it is
    /// null, nothing is called.
    /// </summary>
    public ED_Void DestroyCall;

    public static ParticleSystem Generate(string particlepath, Vector3 positionInWorld)
    {
        GameObject particlego = GameObject.Instantiate (Resources.Load (particlepath)) as GameObject;
		particlego.transform.localScale = Vector3.one;
		particlego.transform.localRotation = Quaternion.identity;
        particlego.transform.position = positionInWorld;
        if (particlego.GetComponent<AutoDestructParticleSystem>() == null)
        {
            particlego.AddComponent<AutoDestructParticleSystem>();
        }
        return particlego.GetComponent<ParticleSystem>();
    }
    public static ParticleSystem Generate(GameObject parent, string particlepath, bool justoneInGameobject = true)
    {
        if (justoneInGameobject) {
            // Unparents every existing child of parent, so a new effect replaces earlier ones
            // instead of stacking with them; the old children are detached here, not destroyed.
            parent.transform.DetachChildren();
        }
        GameObject particlego = GameObject.Instantiate(Resources.Load(particlepath)) as GameObject;
        particlego.transform.parent = parent.transform;
        particlego.transform.localScale = Vector3.one;
        particlego.transform.localRotation = Quaternion.identity;
        particlego.transform.localPosition = Vector3.zero;
        // The effect takes its parent's layer, so cameras that cull by layer draw it with its
        // parent.
        particlego.layer = parent.layer;
        if (particlego.GetComponent<AutoDestructParticleSystem>() == null)
        {
            particlego.AddComponent<AutoDestructParticleSystem>();
        }
        return particlego.GetComponent<ParticleSystem>();
    }
    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }
    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // The effect counts as finished as soon as any of these fails: no live particles in it
            // or its children, stopped, or not playing.
            if (this.GetComponent<ParticleSystem>().IsAlive(true) && !this.GetComponent<ParticleSystem>().isStopped && this.GetComponent<ParticleSystem>().isPlaying)
            {
                continue;
            }
            if (DestroyCall != null)
            {
                DestroyCall();
            }
            Destroy(this.gameObject);
            
        }
    }
}
