/*
 * A floating damage number of the fight HUD. ShowNumber puts the number at the given spot, shows it
 * and hides it again after ShowTime seconds; a new number restarts the time.
 */
using UnityEngine;

public class DamageNumberEffect : MonoBehaviour
{
    public float ShowTime = 1.0f;

    public void ShowNumber(Vector3 pos, float damage)
    {
        gameObject.SetActive(true);
        transform.position = pos;
        GetComponent<SpriteText>().Text = ((int)damage).ToString();

        CancelInvoke("Hide");
        Invoke("Hide", ShowTime);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
