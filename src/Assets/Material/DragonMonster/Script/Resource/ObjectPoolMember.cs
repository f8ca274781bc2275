/*
 * Sits on each pooled object, remembers its pool and caches the Animation, Renderer, AudioSource
 * and ParticleSystem components on the object and its children. setActiveMember turns the object
 * on, starts animations and handles sound, then uses Invoke to call setInactiveMember after the
 * given time. That stops everything, deactivates the object and hands it back through
 * ObjectPool.ReturnObj. The sleep flag stops the shutdown work from running twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolMember : MonoBehaviour
{
    /// <summary>
    /// 讓Pool中的Object可以去呼叫Pool，做setActive()的動作(Return Member)
    /// 偵測Object下的所有Animation與Renderer，當setActiveMember()時將Animation與Renderer打開
    /// </summary>
    public ObjectPool myPool;

    /// <summary>
    /// Filled by setup, or kept from serialized values when the prefab already carries this
    /// component.
    /// </summary>
    public List<Animation> animations = new List<Animation>();
    public List<Renderer> renderers = new List<Renderer>();
    public List<AudioSource> audios = new List<AudioSource>();
    public List<ParticleSystem> particles = new List<ParticleSystem>();

    /// <summary>
    /// 將Object內的Components打開，並產生一個Invoke，時間到時呼叫setInactiveMember()
    /// </summary>
    /// <param name="activeTime"></param>
    public void setActiveMember(float activeTime, bool playSFX)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < animations.Count; i++)
        {
            animations[i].Play();
        }

        // With playSFX, a source that has an EffectSoundControl is left to that component, which
        // is simply enabled. Other sources are unmuted, set to full volume and played. Without
        // playSFX, every source is silenced: its controller is disabled, and the source is muted,
        // set to volume 0 and stopped.
        for (int i = 0; i < audios.Count; i++)
        {
            if (playSFX)
            {
                if (audios[i].GetComponent<EffectSoundControl>())
                {
                    if (!audios[i].GetComponent<EffectSoundControl>().enabled)
                    {
                        audios[i].GetComponent<EffectSoundControl>().enabled = true;
                    }
                }
                else
                {
                    audios[i].mute = false;
                    audios[i].volume = 1f;
                    audios[i].Play();
                }
            }
            else
            {
                if (audios[i].GetComponent<EffectSoundControl>())
                {
                    audios[i].GetComponent<EffectSoundControl>().enabled = false;
                }

                audios[i].mute = true;
                audios[i].volume = 0f;
                audios[i].Stop();
            }
        }

        // Re-arms setInactive so the next shutdown actually runs.
        sleep = false;

        // Invoke looks the method up by name, so renaming setInactiveMember without updating this
        // string stops the automatic return.
        Invoke("setInactiveMember", activeTime);
    }

    public void setInactiveMember()
    {
        setInactive();

        // Runs after setInactive so the object is already inactive when the pool re-queues or
        // destroys it.
        myPool.ReturnObj(gameObject);
    }

    /// <summary>
    /// 關閉Effect Object
    /// </summary>
    public void setInactive()
    {
        // Skips the work if the object is already asleep, for example when ObjectPoolSaveChild
        // called setInactive directly.
        if (!sleep)
        {
            for (int i = 0; i < animations.Count; i++)
            {
                animations[i].Stop();
            }

            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Stop();
            }

            for (int i = 0; i < particles.Count; i++)
            {
                // IsAlive(true) also checks child systems. Only running systems are stopped and
                // have their existing particles cleared.
                if (particles[i].IsAlive(true))
                {
                    particles[i].Stop();
                    particles[i].Clear();
                }
            }

            //發現DamageDisplay有一個迷之start()，關掉它來保證不會重複撥放
            gameObject.SetActive(false);
            sleep = true;
        }
    }

    private bool sleep = false;

    /// <summary>
    /// 設定Effect Object
    /// </summary>
    [ContextMenu("Setup")]
    public void setup()
    {
        // GetComponentsInChildren includes this object's own Transform, so components on the root
        // are collected as well. The ContextMenu attribute lets this be run from the inspector.
        Transform[] children = this.transform.GetComponentsInChildren<Transform>();

        renderers = new List<Renderer>();
        audios = new List<AudioSource>();
        particles = new List<ParticleSystem>();

        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].GetComponent<Animation>())
            {
                animations.Add(children[i].GetComponent<Animation>());
            }

            if (children[i].GetComponent<Renderer>())
            {
                renderers.Add(children[i].GetComponent<Renderer>());
            }

            if (children[i].GetComponent<AudioSource>())
            {
                audios.Add(children[i].GetComponent<AudioSource>());
            }

            if (children[i].GetComponent<ParticleSystem>())
            {
                particles.Add(children[i].GetComponent<ParticleSystem>());
            }
        }
    }
}
