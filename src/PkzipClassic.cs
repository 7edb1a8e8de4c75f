/*
 * Derives a 12-byte key from a non-empty seed. Each seed byte is fed through three 32-bit state
 * words using a CRC-32 step and a multiply-add step, and the words are then written out. Null and
 * empty seeds are rejected with exceptions.
 */
using System;
using System.Security.Cryptography;


public abstract class PkzipClassic : SymmetricAlgorithm {
    public static byte[] GenerateKeys( byte[] seed ) {
        if ( seed == null )
            throw new ArgumentNullException( "seed" );

        if ( seed.Length == 0 )
            throw new ArgumentException( "Length is zero", "seed" );

        uint[] internalState = { 0x12345678, 0x23456789, 0x34567890 };

        for ( int i = 0; i < seed.Length; ++i ) {
            internalState[0] = Crc32.ComputeCrc32( internalState[0], seed[i] );
            // Only the low byte of word 0 feeds word 1, and only the top byte of word 1 feeds word
            // 2. Unsigned arithmetic wraps modulo 2^32.
            internalState[1] = ( internalState[1] + ( byte )internalState[0] );
            internalState[1] = internalState[1] * 134775813 + 1;
            internalState[2] = Crc32.ComputeCrc32( internalState[2], ( byte )( internalState[1] >> 24 ) );
        }

        // Bytes come out least significant first, word 0 then 1 then 2.
        byte[] result = {
    ( byte )(internalState[0] & 0xff), 
    ( byte )((internalState[0] >> 8) & 0xff), 
    ( byte )((internalState[0] >> 16) & 0xff), 
    ( byte )((internalState[0] >> 24) & 0xff), 
    ( byte )(internalState[1] & 0xff), 
    ( byte )((internalState[1] >> 8) & 0xff), 
    ( byte )((internalState[1] >> 16) & 0xff), 
    ( byte )((internalState[1] >> 24) & 0xff), 
    ( byte )(internalState[2] & 0xff), 
    ( byte )((internalState[2] >> 8) & 0xff), 
    ( byte )((internalState[2] >> 16) & 0xff), 
    ( byte )((internalState[2] >> 24) & 0xff)
    };

        return result;
    }
}
