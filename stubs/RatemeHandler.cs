// Stand-in for the rate prompt service, in the namespace that BA_Manager imports: the prompt is logged.
using UnityEngine;

namespace ZenmerexGames.Rateme
{
    public class RatemeHandler : MonoBehaviour
    {
        public static RatemeHandler Instance;

        void Awake()
        {
            Instance = this;
        }

        public void SecureShowNow() => Debug.Log("[Rate] prompt: Enjoying the game? Rate it!");
    }
}
