/*
 * Plain data holder for a placed background tile, its direction and flag index, and the player's
 * and enemy's scores.
 */
using UnityEngine;

class IndexData
{
    public GameObject placeBackTile;
    public int nPlaceTileDir;
    public int nPlaceFlagIndex;
    public int nCompleteScore;
    public int nUncompleteScore;
    public int nTotalScore;
    public float fEnemyCompleteScore;
    public float fEnemyUncompleteScore;
}
