// Issue 25: Stones against the computer, from the hall's AI game button.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;
using Stones;

namespace Tests
{
    public class StonesTests
    {
        [Fact]
        public void AIGameFromHallSeatsPlayersAndDealsTheTable()
        {
            var s = Play.LoggedIn();
            NetManager.Instance().userData.gameid = (int)GameType.Stones;
            SceneManager.LoadScene("Hall");
            s.Do("wait 1");
            EngineLoop.Errors.Clear();
            s.Do("tap Canvas/Hall HallDlg.OnClick_AIGame", "wait 5");
            Assert.Equal("Stones", SceneManager.GetActiveScene().name);
            var game = GameObject.Find("Canvas/Root").GetComponent<StonesGame>();
            var names = Enumerable.Range(0, 4).Select(i => game.playersLayer.transform.GetChild(i)).Where(p => p.gameObject.activeSelf)
                .Select(p => p.GetComponentsInChildren<Text>().First(t => t.name == "Name").text).ToArray();
            Assert.Equal(2, names.Length);
            Assert.Contains("Ann", names);
            Assert.Contains(names, n => n.StartsWith("机器人"));
            // The decks and the twelve face-up cards are dealt onto the table.
            Assert.True(game.showCardsLayer.transform.childCount >= 12);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
