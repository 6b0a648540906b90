// Stand-in for the EZ GUI kit: UIListItemContainer, marks an object as one item of a scroll list
using UnityEngine;

public class UIListItemContainer : MonoBehaviour
{
}
