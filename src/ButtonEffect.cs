/*
 * Hooks a pointer-down handler onto the required UGUIEvent component at Start. Two inspector flags
 * choose whether a press gives a heavy haptic tap, a click sound, both or neither.
 */
using UnityEngine;

[RequireComponent(typeof(UGUIEvent))]
public class ButtonEffect : MonoBehaviour {
    public bool NeedVibrateEffect = false;
    public bool NeedSoundEffect = true;
    /// <summary>
    /// The flags are read only here, so changing them after Start does not add or remove the
    /// subscriptions.
    /// </summary>
    void Start() {
        var scri = gameObject.GetComponent<UGUIEvent>();
        if (NeedVibrateEffect) {
            scri.onPointerDown += OnDownVibrateEffect;
        }
        if (NeedSoundEffect) {
            scri.onPointerDown += OnSoundEffect;
        }
    }

    private void OnDownVibrateEffect(UnityEngine.EventSystems.PointerEventData t) {
        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
    }

    private void OnExitVibrateEffect(UnityEngine.EventSystems.PointerEventData t) {
        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
    }

    void OnSoundEffect(UnityEngine.EventSystems.PointerEventData t) {
        SampleSound2D.PlayEffect("click");
    }
}
