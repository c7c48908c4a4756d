using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Each time it is enabled, it fills the image to full over 15 seconds, then runs GameManager's
/// hack-completion coroutine on this component.
/// </summary>
public class LeakDisplay : MonoBehaviour
{
    Image image;
    void OnEnable()
    {
        image = GetComponent<Image>();
        
        image.DOFillAmount(1f, 15).SetEase(Ease.InBounce).OnComplete(Hacked);
    }
    public void Hacked()
    {
        StartCoroutine(GameManager.instance.OnHacked());
    }
}
