/*
 * Tints this sprite red while it overlaps the object tagged Player, and white otherwise, checking
 * every frame. The player and its PlayerJump are found on the first check. The player's size comes
 * from the gaps between its collision points.
 */
using UnityEngine;

public class CheckCollisions : MonoBehaviour
{
    private Transform player;
    private PlayerJump playerJump;
    private float _width, _height;
    private SpriteRenderer renderer2D;

    void Start()
    {
        _width = GetComponent<SpriteRenderer>().bounds.size.x;
        _height = GetComponent<SpriteRenderer>().bounds.size.y;
        renderer2D = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        var overlap = IsOverlappingPlayer();
        renderer2D.color = overlap ? Color.red : Color.white;
    }

    public bool IsOverlappingPlayer()
    {
        if (!player)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
            playerJump = player.GetComponent<PlayerJump>();
        }

        // Width is point two minus point one along x; height is point four minus point one along
        // y.
        var playerSizeX = playerJump.collisionPointTwo.transform.position.x - playerJump.collisionPointOne.transform.position.x;
        var playerSizeY = playerJump.collisionPointFour.transform.position.y - playerJump.collisionPointOne.transform.position.y;

        var playerTop = transform.position.y > player.transform.position.y;

        var distanceX = Mathf.Abs(transform.position.x - player.transform.position.x);
        var distanceY = Mathf.Abs(transform.position.y - player.transform.position.y);

        // With width 2 and playerSizeX 1, x overlaps while distanceX ≤ 1.5; above the player's
        // origin, y allows the full player height plus half this height.
        var overlap = distanceX <= _width / 2 + playerSizeX / 2 &&
                      (!playerTop && distanceY <= _height / 2
                                 || playerTop && distanceY <= playerSizeY + _height / 2);

        return overlap;
    }

    void OnDrawGizmos()
    {
    }
}
