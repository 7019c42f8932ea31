/*
 * Index of each part within a licence key; parts of one field are scattered, e.g. StorageMax1 4,
 * StorageMax2 3, StorageMax3 10.
 */
namespace LorsaRo.Enums.Licence
{
    public enum PositionInKey
    {
        IDCompte1 = 0,
        IDCompte2 = 1,
        IDCompte3 = 2,
        StorageMax1 = 4,
        StorageMax2 = 3,
        ChiffreNbBorne1 = 6,
        ChiffreNbBorne2 = 5,
        ChiffreNbBorne3 = 7,
        ChiffreNbSite1 = 8,
        ChiffreNbSite2 = 9,
        CheckSum1 = 12,
        IDCompte4 = 11,
        StorageMax3 = 10
    }
}
