/*
 * Replaces a stretched sprite with a grid of tiled copies at startup. Awake measures the sprite's
 * unscaled size and derives a tile size and scale from gridX and gridY. It then clones a template
 * renderer into child tiles that cover the object's bounds, deletes the template and hides the
 * original renderer. GetSpriteAlignment separately infers a pivot alignment from a box collider's
 * offset.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RepeatSpriteBoundary : MonoBehaviour
{
    public float gridX = 0;
    public float gridY = 0;

    private SpriteRenderer sprite;

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();

        // Dividing the world bounds by the local scale gives the sprite's unscaled size; for
        // example, bounds 6 wide at scale 2 give 3.
        Vector2 realsize = new Vector2(sprite.bounds.size.x / transform.localScale.x,
                                       sprite.bounds.size.y / transform.localScale.y);

        Vector3 scaleChangeVector = Vector3.one;
        // A nonzero gridX sets the tile count across. With bounds 6 and gridX 3, each tile is 2
        // wide, which is 2/3 of the sprite, and the loop below makes tiles 0, 1 and 2. Zero keeps
        // the sprite's own width.
        if (gridX != 0)
        {
            float changedX = sprite.bounds.size.x / gridX;
            scaleChangeVector.x = changedX / realsize.x;
            realsize.x = changedX;
        }
        if (gridY != 0)
        {
            float changedY = sprite.bounds.size.y / gridY;
            scaleChangeVector.y = changedY / realsize.y;
            realsize.y = changedY;
        }

        GameObject repeatSpriteObject = new GameObject();
        SpriteRenderer s = repeatSpriteObject.AddComponent<SpriteRenderer>();
        s.transform.position = transform.position;
        s.sprite = sprite.sprite;

        // Tiles are added until they cover the rounded bounds size, stepping left and down from
        // the object's position; there is always at least one tile.
        for (int j = 0; j == 0 || j * realsize.y < (int)Mathf.Round(sprite.bounds.size.y); j++)
        {
            for (int i = 0; i == 0 || i * realsize.x < (int)Mathf.Round(sprite.bounds.size.x); i++)
            {
                var newObject =
                   Object.Instantiate(repeatSpriteObject);
                newObject.transform.position = transform.position - new Vector3((realsize.x * i), (realsize.y * j), 0);
                newObject.transform.localScale = scaleChangeVector;
                newObject.transform.parent = transform;
            }
        }
        Object.Destroy(repeatSpriteObject);
        sprite.enabled = false;
    }

    public static SpriteAlignment GetSpriteAlignment(GameObject SpriteObject)
    {
        // The added collider's offset is read as the sprite centre relative to the pivot, so a
        // positive x means the pivot sits left of centre.
        BoxCollider2D boxCollider = SpriteObject.AddComponent<BoxCollider2D>();

        float x = boxCollider.offset.x;

        float y = boxCollider.offset.y;

        if (x > 0 && y < 0)

        {

            return SpriteAlignment.TopLeft;

        }

        if (x < 0 && y < 0)

        {

            return SpriteAlignment.TopRight;

        }

        // The zero tests are exact, so a pivot slightly off centre counts as a side or corner
        // alignment.
        if (x == 0 && y < 0)

        {

            return SpriteAlignment.TopCenter;

        }

        if (x > 0 && y == 0)

        {

            return SpriteAlignment.LeftCenter;

        }

        if (x < 0 && y == 0)

        {

            return SpriteAlignment.RightCenter;

        }

        if (x > 0 && y > 0)

        {

            return SpriteAlignment.BottomLeft;

        }

        if (x < 0 && y > 0)

        {

            return SpriteAlignment.BottomRight;

        }

        if (x == 0 && y > 0)

        {

            return SpriteAlignment.BottomCenter;

        }

        if (x == 0 && y == 0)

        {

            return SpriteAlignment.Center;

        }
        return SpriteAlignment.Custom;

    }
}
