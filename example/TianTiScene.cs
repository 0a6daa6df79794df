// TianTiChallenge: the ladder stage, GameScene's battle around a TianTiManager, and the ladder's header.
using UnityEngine;

namespace Example
{
    public static class TianTiScene
    {
        public static void Build()
        {
            GameScene.Battle(typeof(TianTiManager));

            // The ladder's header on its own canvas: its coin number ("CoinText"), which the shops refresh.
            GameObject header = Kit.UI("TiantiHeader");
            header.AddComponent<Canvas>();
            Kit.Text(header.transform, "CoinText", "0");
            Kit.Add<HeaderCoinIndicator>(header.transform, "CoinText");
            header.AddComponent<TiantiHeaderUIManager>();
        }
    }
}
