// Stand-in for the store's rating page: opening it is logged.
using UnityEngine;

public class Socials : MonoBehaviour
{
    public void RateGame() => Debug.Log("[Store] rating page opened");
}
