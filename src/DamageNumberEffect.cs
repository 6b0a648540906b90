/*
 * A floating damage number of the fight HUD. ShowNumber puts the number at the given spot, shows it
 * and hides it again a second later; a new number restarts the time.
 */
using UnityEngine;

public class DamageNumberEffect : MonoBehaviour
{
    private const float SHOW_TIME = 1.0f;

    public void ShowNumber(Vector3 pos, float damage)
    {
        gameObject.SetActive(true);
        transform.position = pos;
        GetComponent<SpriteText>().Text = ((int)damage).ToString();

        CancelInvoke("Hide");
        Invoke("Hide", SHOW_TIME);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
