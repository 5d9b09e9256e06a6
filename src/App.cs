/*
 * Sounds are played through App.instance, which Awake sets, so it is null until an App has awoken.
 * PlayBGM replaces bgmSource's clip and restarts it, while PlaySE plays one-shots on seSource, so
 * effects can overlap.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体で使う音を鳴らすクラスです。ステージからは App.instance で呼びます。
/// </summary>
public class App : MonoBehaviour {
    public static App instance;

    public AudioSource bgmSource;
    public AudioSource seSource;

    public AudioClip sabisiiMuraBGM;
    public AudioClip kendeKiruSE;
    public AudioClip naguruSE;
    public AudioClip poisonSE;
    public AudioClip penkiSE;
    public AudioClip kaifukuSE;
    public AudioClip seisuiSE;

    void Awake() {
        instance = this;
    }

    public void PlayBGM(AudioClip clip) {
        bgmSource.clip = clip;
        bgmSource.Play();
    }

    public void StopBGM() {
        bgmSource.Stop();
    }

    public void PlaySE(AudioClip clip) {
        seSource.PlayOneShot(clip);
    }
}
