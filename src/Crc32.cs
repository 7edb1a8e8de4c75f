/// <summary>
/// The CRC-32 step (polynomial 0xEDB88320) that PkzipClassic's key derivation uses. SharpZipLib's own
/// Crc32 keeps this step internal, so it stands here.
/// </summary>
public static class Crc32 {
    private static readonly uint[] table = BuildTable();

    private static uint[] BuildTable() {
        uint[] result = new uint[256];
        for ( uint n = 0; n < 256; n++ ) {
            uint c = n;
            for ( int k = 0; k < 8; k++ )
                c = ( c & 1 ) != 0 ? 0xEDB88320 ^ ( c >> 1 ) : c >> 1;
            result[n] = c;
        }
        return result;
    }

    /// <summary>Advances a running CRC value by one byte, with no pre- or post-inversion.</summary>
    public static uint ComputeCrc32( uint oldCrc, byte value ) {
        return table[( oldCrc ^ value ) & 0xFF] ^ ( oldCrc >> 8 );
    }
}
