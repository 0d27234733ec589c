/*
 * Each test builds a bare GameObject, adds one of the game's effect components and assigns by hand
 * the fields a scene would wire. It then advances frames with StandIn.Step and checks the
 * transform, materials or sprites the component left behind. No scene is loaded, so every
 * reference the component reads must be set before the first step. Signed turns euler z readings
 * into -180 to 180, so rotations on either side of zero can be compared with min and max.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The visual effects, each the game's component on an object of its own, as a scene places it, stepped frame by frame.
public class EffectsTests : StandInFixture
{
    // The signed angle (-180 to 180) of an euler angle read as 0 to 360.
    static float Signed(float angle) => angle > 180f ? angle - 360f : angle;

    [Fact]
    public void TheCloudTravelsFromItsStartTowardItsFinishAtOneHeight()
    {
        var cloud = new GameObject("Cloud").AddComponent<CloundOnBox_Sprite>();
        cloud._cloud = cloud.gameObject.AddComponent<RectTransform>();
        cloud._cloud.localPosition = new Vector3(cloud.startPositionX, 0f, 0f);
        StandIn.Step();
        // The height is read after the first frame, so whatever height the component sets when it
        // starts becomes the baseline that the later frames must keep.
        float y = cloud._cloud.localPosition.y;
        StandIn.Step(10);
        Assert.Equal(y, cloud._cloud.localPosition.y);
        // Ten more frames must have moved x past zero toward finishX without reaching it.
        Assert.True(cloud._cloud.localPosition.x < 0f && cloud._cloud.localPosition.x > cloud.finishX);
    }

    // Ground tiles of two materials, combined, and combined again once more tiles are placed.
    [Fact]
    public void CombiningKeepsEachMaterialsTilesAndCanBeRunAgain()
    {
        var grounds = new GameObject("Grounds").AddComponent<CombineChildren>();
        Material inside = new Material { name = "Inside" }, ice = new Material { name = "Ice" };
        void Tile(Material material)
        {
            var tile = new GameObject("Tile");
            tile.transform.parent = grounds.transform;
            tile.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            tile.AddComponent<MeshRenderer>().sharedMaterial = material;
        }
        // Inside is placed twice. The combined renderer must still list it once, in first-seen
        // order: inside, then ice.
        Tile(inside);
        Tile(ice);
        Tile(inside);
        grounds.CombineAll();
        StandIn.Step();
        var combined = GameObject.Find("Grounds Combined mesh").GetComponent<MeshRenderer>();
        Assert.Equal(new[] { inside, ice }, combined.sharedMaterials);
        // Once combined, no child renderer is expected to remain.
        Assert.Empty(grounds.GetComponentsInChildren<MeshRenderer>());

        // The same combined renderer is reused. After the second pass it holds only the new ice
        // tile's material, so earlier tiles are not combined again.
        Tile(ice);
        grounds.CombineAll();
        StandIn.Step();
        Assert.Equal(new[] { ice }, combined.sharedMaterials);
    }

    [Fact]
    public void ALimitedSpinRocksBetweenMinusAndPlusItsLimit()
    {
        var spin = new GameObject("Spin").AddComponent<Effect_Spin>();
        spin.targetTransform = spin.transform;
        spin.limit_Rotation = 30f;
        var uiSpin = new GameObject("UISpin").AddComponent<UIEffect_Spin>();
        uiSpin.targetRectTransform = uiSpin.gameObject.AddComponent<RectTransform>();
        uiSpin.limit_Rotation = 20f;
        // The extremes start at 0, so a spin that never goes negative leaves min at 0 and fails
        // the range check.
        float min = 0f, max = 0f, uiMin = 0f, uiMax = 0f;
        for (int i = 0; i < 200; i++)
        {
            StandIn.Step();
            // Without Signed, a tilt of -30 reads as 330 and would become the maximum.
            float z = Signed(spin.transform.localRotation.eulerAngles.z), uiZ = Signed(uiSpin.transform.localRotation.eulerAngles.z);
            min = Math.Min(min, z); max = Math.Max(max, z);
            uiMin = Math.Min(uiMin, uiZ); uiMax = Math.Max(uiMax, uiZ);
        }
        // Each limit gets about two degrees of slack on either side, so frame timing cannot fail
        // the test: 30 allows 29 to 32.
        Assert.InRange(min, -32f, -29f);
        Assert.InRange(max, 29f, 32f);
        Assert.InRange(uiMin, -22f, -19f);
        Assert.InRange(uiMax, 19f, 22f);
    }

    // The life count as ScoreUIManager.ChangeLifeCount drives it: two spare lives, one lost, and won back while the
    // digit still rolls from 2 to 1.
    [Fact]
    public void ADigitSetBackDuringItsRollEndsOnTheNewValue()
    {
        // Ten distinct placeholder sprites, one per digit. Assert.Same then compares references,
        // so the digit shown is identified exactly.
        GameResources.NumberSprites = Array.ConvertAll(new int[10], i => new Sprite());
        var digit = new GameObject("LifeCount").AddComponent<UIEffect_NumberChange>();
        digit._transform_Number = digit.gameObject.AddComponent<RectTransform>();
        digit._spriteNumber_Top = new GameObject("Top").AddComponent<Image>();
        digit._spriteNumber_Bottom = new GameObject("Bottom").AddComponent<Image>();
        digit.SetNumber(2, -1, FontKind.White_120px);
        digit.SetNumber(1, -1, FontKind.White_120px);
        // Twenty frames leave the roll from 2 to 1 still running when the value is set back.
        StandIn.Step(20);
        digit.SetNumber(2, 1, FontKind.White_120px);
        StandIn.Step(180);
        Assert.Same(GameResources.NumberSprites[2], digit._spriteNumber_Top.sprite);
        Assert.Same(GameResources.NumberSprites[2], digit._spriteNumber_Bottom.sprite);
    }
}
