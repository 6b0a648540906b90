// Stand-in for the EZ GUI kit: UIListItemContainer, marks an object as one item of a scroll list
using UnityEngine;

[KitComponent]
public class UIListItemContainer : MonoBehaviour
{
}
