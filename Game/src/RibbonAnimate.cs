/*
 * Fires the Ribbon animator trigger once, when a nonzero current score first reaches a nonzero
 * last high score. The static animate flag blocks repeats across all instances and is never reset
 * here.
 */
using UnityEngine;

public class RibbonAnimate : MonoBehaviour
{
    public Animator anim;
    public static bool animate = true;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance == null)
        {
            return;
        }
        if (!animate)
        {
            return;
        }
        if (GameManager.instance.LastHighScore == 0)
        {
            return;
        }
        if (GameManager.instance.currentScore == 0)
        {
            return;
        }
        if (GameManager.instance.currentScore >= GameManager.instance.LastHighScore)
        {
            anim.SetTrigger("Ribbon");
            animate = false;
        }
    }
}
