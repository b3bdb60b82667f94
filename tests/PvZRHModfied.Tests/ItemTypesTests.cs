/*
 * Checks the ItemTypes name and ID lookups against the plants and zombies tables, including misses
 * and random picks.
 */
using PvZRHModfied;
using Xunit;

public class ItemTypesTests
{
    [Fact]
    public void SummonSendsTheIdOfTheChosenName()
    {
        // LawnButton_Click and PlantLawnButton_Click send the ID of the name in the combo box.
        Assert.Equal("2", ItemTypes.GetIdByName("路障僵尸", ItemTypes.zombies));
        // A name listed twice gives its first ID.
        Assert.Equal("504", ItemTypes.GetIdByName("豌豆炮台", ItemTypes.plants));
    }

    [Fact]
    public void TheCallersTableDecidesWhatAnIdMeans()
    {
        // The same ID string 228 gives a different name depending on which table is passed.
        Assert.Equal("僵尸火红莲", ItemTypes.GetNameById("228", ItemTypes.plants));
        Assert.Equal("究极雪原女皇", ItemTypes.GetNameById("228", ItemTypes.zombies));
    }

    [Fact]
    public void AMissGivesNull()
    {
        Assert.Null(ItemTypes.GetNameById("60", ItemTypes.zombies));
        Assert.Null(ItemTypes.GetNameById("007", ItemTypes.plants));
        // A name with a trailing space does not match, and a null name returns null instead of
        // throwing.
        Assert.Null(ItemTypes.GetIdByName("睡莲 ", ItemTypes.plants));
        Assert.Null(ItemTypes.GetIdByName(null, ItemTypes.zombies));
    }

    [Fact]
    public void ARandomPickIsAListedId()
    {
        // Fifty draws each, since one lucky pick would not show that every draw lands in its
        // table.
        for (int i = 0; i < 50; i++)
        {
            Assert.NotNull(ItemTypes.GetNameById(ItemTypes.GetRandomZombieID().ToString(), ItemTypes.zombies));
            Assert.NotNull(ItemTypes.GetNameById(ItemTypes.GetRandomPlantID().ToString(), ItemTypes.plants));
        }
    }
}
