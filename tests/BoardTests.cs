using System.Linq;
using UnityEngine.UI;
using Xunit;
using static Play;

public class BoardTests
{
    [Fact]
    public void FirstRunGuideEndsWithItsFirstMerge()
    {
        using Play play = new Play();
        Assert.True(Game.Instence.NewPage.activeSelf);
        int[] boxes = Enumerable.Range(0, 6).Where(i => BoxOn(i).activeSelf).ToArray();
        Assert.Equal(2, boxes.Length);
        foreach (int i in boxes)
        {
            play.Do($"click Canvas/Panel/mainPanel/point{i}/point");
        }
        play.Merge(boxes[0], boxes[1]);
        Assert.False(Game.Instence.NewPage.activeSelf);
        Assert.Equal(2, Animal(boxes[1]).number);
        Assert.Equal("Rabbit", Get<Text>("Canvas/Panel/showPage/Name").text);
    }
}
