/*
 * Starts timed effects when a monster's animation clip changes. FixedUpdate compares
 * MonAnimation's current clip with the previous one. On a change, it runs every material and
 * particle control whose AnimName equals the new clip as a coroutine. Material controls drive a
 * shader value or colour along a curve, and can also feed the director's effect alpha and noise.
 * Particle controls switch their systems off, then back on after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonAnimtionCtrlEfx : MonoBehaviour {
    [System.Serializable]
    public class CtrlEfx {
        public string AnimName;
        public float StartTime;
        protected float playedTime;
        public virtual IEnumerator play(AnimationState anim) {
            return null;
        }
        public bool check(string currentAnim) {
            return currentAnim == AnimName ? true : false;
        }
    }

    [System.Serializable]
    public class CtrlMaterial : CtrlEfx {
        public MonAnimation monAnim;
        public string ParameterName;
        public List<Material> mat = new List<Material>();
        public bool getMatFromObj = true;
        public List<Transform> trans = new List<Transform>();
        public bool useMainMat;
        public bool useCoreMat;
        public bool useOverallAlpha;
        public bool useMainMatNoise;
        public bool useColorField;
        public Color TargetColor;
        bool currentBlending;
        public AnimationCurve blendCurve;
        public float endTime = 2;
        
        float t;
        float tempVal;

        /// <summary>
        /// Appends to mat rather than replacing it, so renderer materials from trans and the main
        /// or core monster material join any materials set by hand.
        /// </summary>
        public void getMat(MonAnimation monAnim) {
            this.monAnim = monAnim;
            if (getMatFromObj) {
                trans.ForEach(tr => mat.Add(tr.GetComponent<Renderer>().material));
            }
            if (useMainMat) mat.Add(monAnim.monDirector.monCustom.monMaterial);
            if (useCoreMat) mat.Add(monAnim.monDirector.monCustom.monCoreMaterial);
                
        }

        public override IEnumerator play(AnimationState anim) {
            playedTime = anim.time;
            // Delay left until StartTime, measured from the clip's current time. StartTime 1 at
            // anim.time 1.3 gives -0.3, so there is no wait and t starts at 0.3 to catch up.
            float StartInterval = StartTime - playedTime;
            
            
            if (StartInterval > 0) {
                yield return new WaitForSeconds(StartInterval);
            }
            currentBlending = true;
            t = StartInterval < 0 ? -StartInterval : 0;
            Dictionary<Material, Color> startColor = new Dictionary<Material, Color>();
            // Starting colours are recorded only when useColorField is set, which is also the only
            // case where ChangeMat reads them. Each material must be listed once, because
            // Dictionary.Add throws on a repeated key.
            mat.ForEach(m => {
                if (useColorField)
                    startColor.Add(m ,m.GetColor(ParameterName));
            });
            while (currentBlending) {
                tempVal = blendCurve.Evaluate(t);
                ChangeMat(startColor, tempVal);
                // Steps once per physics tick, so t grows by fixedDeltaTime until it reaches
                // endTime.
                yield return new WaitForFixedUpdate();
                t += Time.fixedDeltaTime;
                currentBlending = t < endTime ? true : false;
            }
            // The loop can stop between curve samples, so the last key's value is applied to
            // finish exactly on it.
            tempVal = blendCurve.keys[blendCurve.keys.Length - 1].value;
            ChangeMat(startColor, tempVal);
        }

        void ChangeMat(Dictionary<Material, Color> startColor, float val) {
            if (useColorField)
                mat.ForEach(m => m.SetColor(ParameterName, Color.Lerp(startColor[m], TargetColor, val)));
            else
                mat.ForEach(m => m.SetFloat(ParameterName, val));
            if (useOverallAlpha) {
                monAnim.monDirector.monEffect.extAlpha = val;
            }
            if (useMainMatNoise) {
                monAnim.monDirector.monEffect.extNoise = val;
            }


        }

    }

    [System.Serializable]
    public class CtrlParticle : CtrlEfx {
        public List<ParticleSystem> ParticleSys;
        public bool clearOldEfx;
        public override IEnumerator play(AnimationState anim) {
            ParticleSys.ForEach(pr => pr.gameObject.SetActive(false));
            float StartInterval = StartTime - playedTime;
            // The particle objects are hidden at once and re-enabled after the remaining delay, or
            // after a zero wait once StartTime has passed.
            yield return new WaitForSeconds(StartInterval > 0 ? StartInterval : 0);
            ParticleSys.ForEach(pr => pr.gameObject.SetActive(true));
        }
    }

    public MonAnimation monAnim;
    public string Clip;
    public string ClipPrev;
    public List<CtrlMaterial> CtrlMats;
    public List<CtrlParticle> CtrlPars;

    void Start() {
        monAnim = transform.GetComponent<MonAnimation>();
        CtrlMats.ForEach(c => c.getMat(monAnim));
    }
    void Update() {

    }

    void FixedUpdate() {
        // Keeps the previous clip so controls fire once per clip change rather than every tick; a
        // clip that stays current does not retrigger them.
        ClipPrev = Clip;
        Clip = monAnim.currentClip;
        if (Clip != ClipPrev) {
            checkAllCtrl();
        }
    }

    public void checkAllCtrl() {
        CtrlMats.ForEach(ctrl => {
            if (ctrl.check(Clip))
                StartCoroutine(ctrl.play(monAnim.myAnimation[Clip]));
        });
        CtrlPars.ForEach(Par => {
            if (Par.check(Clip))
                StartCoroutine(Par.play(monAnim.myAnimation[Clip]));
        });
    }

    /// <summary>
    /// Same dispatch as checkAllCtrl, but for a clip name given by the caller, so effects can start
    /// without a clip change.
    /// </summary>
    public void callCtrlEfx(string s) {
        CtrlMats.ForEach(ctrl => {
            if (ctrl.check(s))
                StartCoroutine(ctrl.play(monAnim.myAnimation[s]));
        });
        CtrlPars.ForEach(Par => {
            if (Par.check(s))
                StartCoroutine(Par.play(monAnim.myAnimation[s]));
        });
    }
}
