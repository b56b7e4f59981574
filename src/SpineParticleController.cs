/*
 * Plays a particle effect at a fixed position, or keeps it on a SpineController's head with an
 * offset. When the effect stops, it raises OnFinish, detaches and hides it.
 */
using System;
using UnityEngine;
using Debug = Donuts.Debug;

/// <summary>
/// SPINEキャラクターにくっつくパーティクル
/// </summary>
public class SpineParticleController : MonoBehaviour {

    [SerializeField] private ParticleSystem targetParticle = null;

    SpineController spineChar = null;

    Vector2 offset = Vector2.zero;

	public event Action OnFinish = null;

	void Update() {
        // While the effect is stopped this runs each Update. OnFinish is raised and the character
        // detached only when a handler exists; the object is hidden either way.
        if(!targetParticle.isPlaying) {
            if(OnFinish != null) {
                OnFinish();
                this.spineChar = null;
            }
            targetParticle.gameObject.SetActive(false);
        }

        //対象キャラの上記にくっつける
        if(spineChar != null) {
            transform.localPosition = spineChar.HeadBonePosition + offset;
        }
    }

    public void Play(Vector2 pos) {
        transform.localPosition = pos;
        targetParticle.gameObject.SetActive(true);
        targetParticle.Play();

        // A fixed-position play never follows a character.
        this.spineChar = null;
    }

    /// <summary> 
    /// キャラクターにくっつけてパーティクル再生
    /// </summary>
    /// <param name="offset">キャラの座標からのズレ</param>
    public void Play(Vector2 offset, SpineController target) {
        // The fixed-position overload clears spineChar, so the target must be assigned after it.
        Play(target.HeadBonePosition + offset);
        this.offset = offset;
        this.spineChar = target;
    }
}
