/// <summary>
/// Pairs an image file index with a material index.
/// </summary>
public struct SsIndices {
    public int ImageFile;
    public int Material;

    public SsIndices(int i, int m) {
        ImageFile = i;
        Material = m;
    }
}
