/*
 * Renders text into a Texture2D from two bitmap glyph tables. Codes below 256 are found by binary
 * search in a table whose entries each carry a width. Higher UTF-16 code units are found in a
 * table of square cells whose side is the width field. The nested record classes read fixed-size
 * headers and index entries from a byte array at a given offset. GetStringWidth picks tables the
 * same way the draw methods do. Both draw methods read the string as 16-bit code units, clip each
 * glyph against the SetClip rectangle clamped to the texture, and set pixels for the glyph bits.
 * The index lists, glyph buffers and width must be filled before any measuring or drawing.
 */
using UnityEngine;
using System;
using System.Text;
public class gkFont : MonoBehaviour
{
    /// <summary>
    /// Clip rectangle for drawing: rcsx/rcsy are the inclusive left and top, and rcex/rcey the
    /// exclusive right and bottom. They start as 0,0 to 960,640, and each draw call clamps a local
    /// copy of them to the target texture.
    /// </summary>
    private int rcsx;
    private int rcsy;
    private int rcex = 960;
    private int rcey = 640;
    /// <summary>
    /// Index entries for codes below 256, searched by FindDBC over the first iDBCIndexListLength
    /// entries, which must be sorted by ascending code.
    /// </summary>
    private Ss_SFontDBCIndexList[] iDBCFontIndexList;
    private UInt16 iDBCIndexListLength;
    private UInt16 iDBCCharHeight;	//字符高度.
    /// <summary>
    /// Packed one-bit-per-pixel glyph bitmaps for the DBC table; each entry's dataoffset is a byte
    /// offset into this array.
    /// </summary>
    private byte[] iDBCdata;
    /// <summary>
    /// Index entries for codes 256 and above, searched by FindSBC with the same ascending-code
    /// requirement; their dataoffset points into iSBCdata.
    /// </summary>
    private Ss_SFontSBCIndexList[] iSBCFontIndexList;
    private UInt16 iSBCIndexListLength;
    private UInt16 iSBCWordWidth;	//汉字宽度.
    private UInt16 iSBCWordHeight;	//汉字高度.
    private byte[] iSBCdata;
    /// <summary>
    /// Used as the pixel height of every DBC glyph, the side of every square SBC glyph, and the
    /// advance GetStringWidth adds for each code of 256 or more.
    /// </summary>
    private int width;//常用高分辨率高度1:1 
    private byte[] fontBytes;

    private Texture2D fontTexture;

    private class CWChar
    {
        public byte codey;
        public byte codex;
        public char[] content = new char[18];
        public bool bUse;
    }

    /// <summary>
    /// File header record of four 32-bit integers, 16 bytes in all.
    /// </summary>
    private class Ss_SFontFileHeader
    {
        public int fcc;
        public int filelength;	//整个文件长度.
        public int DBCblockfileoffset;	//文件中DBC字库起始偏移.
        public int SBCblockfileoffset;	//文件中SBC字库起始偏移.
        public Ss_SFontFileHeader()
        {

        }

        /// <summary>
        /// Reads the four fields from consecutive 4-byte slots at off, off+4, off+8 and off+12.
        /// BitConverter uses the machine's byte order and throws when fewer than 4 bytes remain at
        /// a slot.
        /// </summary>
        public void SetContent(byte[] bs, int off)
        {
            fcc = System.BitConverter.ToInt32(bs, off + 0);
            filelength = System.BitConverter.ToInt32(bs, off + 4);
            DBCblockfileoffset = System.BitConverter.ToInt32(bs, off + 8);
            SBCblockfileoffset = System.BitConverter.ToInt32(bs, off + 12);
        }

        /// <summary>
        /// Record size in bytes, for stepping an offset past this header in a byte array.
        /// </summary>
        public static int GetSize()
        {
            return 16;
        }
    }

    //DBC字库头.
    private class Ss_SFontDBCBolckHeader
    {
        public int datafieldfileoffset;	//该分块数据区起始偏移.
        public int datalength;		//该分块数据区长度.
        public int charsnumber;		//实际包含字符数.
        public int charheight;		//字符高度.

        public Ss_SFontDBCBolckHeader()
        {}

        /// <summary>
        /// Fields sit at off+0, +4, +8 and +12, matching the 16 bytes reported by GetSize.
        /// </summary>
        public void SetContent(byte[] bs, int off)
        {
            datafieldfileoffset = System.BitConverter.ToInt32(bs, off + 0);
            datalength = System.BitConverter.ToInt32(bs, off + 4);
            charsnumber = System.BitConverter.ToInt32(bs, off + 8);
            charheight = System.BitConverter.ToInt32(bs, off + 12);
        }

        public static int GetSize()
        {
            return 16;
        }
    }
    //每个块均包含一个索引表.
    private class Ss_SFontDBCIndexList
    {
        public byte code;
        public int charwidth;	//DBC 字符宽度.
        public int dataoffset;		//该字符点阵数据偏移.

        public Ss_SFontDBCIndexList()
        {}

        /// <summary>
        /// Entry layout: the code in one byte at off, three bytes that are not read, the glyph
        /// width at off+4 and the bitmap byte offset at off+8. Consecutive entries are GetSize, 12,
        /// bytes apart.
        /// </summary>
        public void SetContent(byte[] bs, int off)
        {
            code = bs[off + 0];
            charwidth = System.BitConverter.ToInt32(bs, off + 4);
            dataoffset = System.BitConverter.ToInt32(bs, off + 8);
        }

        public static int GetSize()
        {
            return 12;
        }
    }

    private class Ss_SFontSBCBolckHeader
    {
        public int datafieldfileoffset;		//该分块数据区起始偏移.
        public int datalength;			//该分块数据区长度.
        public int charsnumber;			//实际包含字符数.
        public int charwidth;	//汉字宽度.
        public int charheight;	//汉字高度.

        public Ss_SFontSBCBolckHeader()
        { }

        /// <summary>
        /// Five consecutive 32-bit fields; the cell width at off+12 comes before the height at
        /// off+16, making 20 bytes.
        /// </summary>
        public void SetContent(byte[] bs, int off)
        {
            datafieldfileoffset = System.BitConverter.ToInt32(bs, off + 0);
            datalength = System.BitConverter.ToInt32(bs, off + 4);
            charsnumber = System.BitConverter.ToInt32(bs, off + 8);
            charwidth = System.BitConverter.ToInt32(bs, off + 12);
            charheight = System.BitConverter.ToInt32(bs, off + 16);
        }

        public static int GetSize()
        {
            return 20;
        }
    }
    //每个块均包含一个索引表.
    private class Ss_SFontSBCIndexList
    {
        public UInt16 code;
        public int dataoffset;		//汉字点阵数据偏移.
        public Ss_SFontSBCIndexList()
        { }

        /// <summary>
        /// Entry layout: a 16-bit code at off, two unread bytes, and the bitmap byte offset at
        /// off+4, for an 8-byte stride.
        /// </summary>
        public void SetContent(byte[] bs, int off)
        {
            code = (UInt16)System.BitConverter.ToUInt16(bs, off + 0);
            dataoffset = System.BitConverter.ToInt32(bs, off + 4);
        }

        public static int GetSize()
        {
            return 8;
        }
    }

    /// <summary>
    /// Stores the rectangle as given. Negative starts and ends beyond the texture are clamped at
    /// draw time, and a start past the texture or a negative end makes the draw calls return
    /// without drawing.
    /// </summary>
    public void SetClip(int acsx, int acsy, int acex, int acey)
    {
        rcsx = acsx;
        rcsy = acsy;
        rcex = acex;
        rcey = acey;
    }

    /// <summary>
    /// Binary search for value's slot in the DBC index. With codes 10,20,30,40,50, searching 40
    /// probes slot 2 (30, so it moves right), then slot 3, and returns 3. An absent code such as 35
    /// returns 0, so it is drawn and measured with slot 0's glyph.
    /// </summary>
    private int FindDBC(UInt16 value)
    {
        int start = 0;
        int end = iDBCIndexListLength;
        // start and end move onto mid rather than past it, so the range shrinks until the two are
        // adjacent and the loop stops; a match can then only be at start or end.
        while (start < end - 1)
        {
            int mid = (start + end) >> 1;
            if (iDBCFontIndexList[mid].code == value)
            {
                return mid;
            }
            if (iDBCFontIndexList[mid].code < value)
            {
                start = mid;
            }
            else
            {
                end = mid;
            }
        }
        // end keeps the list length when no probe moved it, so it is bounds-checked before being
        // read.
        if (iDBCFontIndexList[start].code == value) return start;
        else if (end < iDBCIndexListLength && iDBCFontIndexList[end].code == value) return end;
        return 0;
    }


    /// <summary>
    /// Same search over the SBC index, comparing full 16-bit codes; a missing code likewise yields
    /// slot 0.
    /// </summary>
    private int FindSBC(UInt16 value)
    {
        int start = 0;
        int end = iSBCIndexListLength;
        while (start < end - 1)
        {
            int mid = (start + end) >> 1;
            if (iSBCFontIndexList[mid].code == value)
            {
                return mid;
            }
            if (iSBCFontIndexList[mid].code < value)
            {
                start = mid;
            }
            else
            {
                end = mid;
            }
        }
        if (iSBCFontIndexList[start].code == value) return start;
        else if (end < iSBCIndexListLength && iSBCFontIndexList[end].code == value) return end;
        return 0;
    }

    /// <summary>
    /// Returns 0 without reading the named file or setting any field.
    /// </summary>
    int LoadFont(string fontfilename)
    {
        return 0;
    }

    /// <summary>
    /// Copies length bytes from tar, starting at index off, into src starting at index 0; tar needs
    /// off+length bytes and src at least length.
    /// </summary>
    void CopyByte(byte[] src, byte[] tar, int off, int length)
    {
        for (int i = 0; i < length; ++i)
        {
            src[i] = tar[i + off];
        }
    }

    /// <summary>
    /// Sums each character's advance: codes below 256 add their entry's charwidth, and every other
    /// code adds the width field. For "Ab中" the result is the charwidth of 'A' plus the charwidth
    /// of 'b' plus width.
    /// </summary>
    private int GetStringWidth(string str)
    {
        // Encoding.Unicode gives little-endian UTF-16 with two bytes per char, so reading at
        // dataIndex in steps of 2 visits each of str.Length code units; a surrogate pair counts as
        // two wide characters.
        byte[] data = Encoding.Unicode.GetBytes(str);
        int characters = str.Length;
        int off;
        int width = 0;
        int dataIndex = 0;
        for (int i = 0; i < characters; i++)
        {
            ushort code = BitConverter.ToUInt16(data, dataIndex);
            if (code < 256)
            {
                // Carriage return and line feed add no width; other codes below 256 that are not
                // in the table take slot 0's width.
                if (code != '\r' && code != '\n')
                {
                    off = FindDBC(code);
                    Ss_SFontDBCIndexList offset = iDBCFontIndexList[off];
                    width += offset.charwidth;
                }
            }
            else
            {
                width += this.width;
            }
            dataIndex += 2;
        }
        return width;
    }

    /// <summary>
    /// Lays out the string like DrawFontsHorizontal, but for each set bitmap bit it paints the
    /// eight pixels around it rather than the pixel itself. Shapes thicken by one pixel on every
    /// side, and an isolated set bit leaves its own pixel unpainted.
    /// </summary>
    public void DrawFontsHorizontalRange(Texture2D scrbuf, byte[] str, int x, int y, Color acolor, bool reverse)
    {
        // The byte array is read as 16-bit code units, matching the encoding GetStringWidth uses;
        // an odd trailing byte is dropped by the division.
        int length = (int)(str.Length / 2 + 0);
        byte[] cstr = str;
        int offset;
        byte[] databuf;
        // Works on copies of the clip rectangle: starts below 0 become 0 and ends beyond the
        // texture become its width or height. A start past the texture or a negative end returns
        // before any drawing.
        int left = rcsx, top = rcsy, right = rcex, bottom = rcey;
        int surface_width = scrbuf.width, surface_heigth = scrbuf.height;

        if (left < 0)
            left = 0;
        if (left >= surface_width)
            return;
        if (top < 0)
            top = 0;
        if (top >= surface_heigth)
            return;
        if (right < 0)
            return;
        if (bottom < 0)
            return;
        if (right >= surface_width)
            right = surface_width;
        if (bottom >= surface_heigth)
            bottom = surface_heigth;

        int direction;
        if (reverse)
            direction = -1;
        else
            direction = 1;
        // In reverse mode reading starts at the last code unit and walks backwards while x still
        // advances rightward, so the characters appear in reverse order; for 4 bytes dataIndex
        // starts at 2.
        int dataIndex = reverse ? (length * 2 - 2) : (0);
        for (int i = 0; i < length; i++)
        {
            ushort code = BitConverter.ToUInt16(cstr, dataIndex);
            if (code < 256)
            {
                // A line feed is skipped with no advance and no line break; a carriage return is
                // looked up like any other code.
                if (code != '\n')
                {
                    offset = FindDBC(code);
                    Ss_SFontDBCIndexList fDBCFontIndexInfo = iDBCFontIndexList[offset];
                    databuf = iDBCdata;

                    {
                        // DBC glyphs take their own width from the entry but share the width field
                        // as their height.
                        int charwidth = fDBCFontIndexInfo.charwidth;
                        int charheight = width;
                        int charsize = (charwidth * charheight + 7) >> 3;
                        int charx, chary, bit, index, codestarty, scry, charwiX, charwiY, codestartx, scrx, codey, codex;

                        int scrxend = x + charwidth, scryend = y + charheight;

                        // Horizontal clipping: a glyph that ends at or before left (x+charwidth <=
                        // left) is skipped while x still advances, and one straddling left starts
                        // at column left-x. A glyph starting at or beyond right ends the whole
                        // call, since later glyphs lie further right. With left 10 and width 6, x
                        // 4 is skipped and x 7 draws from column 3.
                        if (x <= left - charwidth)
                        {
                            x += charwidth;
                            dataIndex += direction * 2;
                            continue;
                        }
                        else if (x < left)
                        {
                            scrx = left;
                            codestartx = left - x;
                        }
                        else if (x < right)
                        {
                            if (x >= right - charwidth)
                            {
                                codestartx = 0;
                                scrx = x;
                            }
                            else
                            {
                                codestartx = 0;
                                scrx = x;
                            }
                        }
                        else
                        {
                            return;
                        }


                        // charwiX is the exclusive column bound inside the glyph. With right 100,
                        // x 95 and width 12, charwiX is 5, so columns 0 to 4 reach texture x 95 to
                        // 99.
                        if (scrxend >= right && x < right)
                        {
                            charwiX = right - x;
                        }
                        else
                        {
                            charwiX = charwidth;
                        }

                        // Every glyph uses the same y, so a glyph entirely above top, or starting
                        // at or below bottom, ends the call; one straddling top starts at row
                        // top-y.
                        if (y <= top - (charheight))
                        {
                            return;
                        }
                        else if (y < top)
                        {
                            scry = top;
                            codestarty = top - y;
                        }
                        else if (y < bottom)
                        {
                            if (y >= bottom - charheight)
                            {
                                scry = y;
                                codestarty = 0;
                            }
                            else
                            {
                                scry = y;
                                codestarty = 0;
                            }
                        }
                        else
                        {
                            return;
                        }
                        // charwiY is the exclusive row bound inside the glyph, cut to bottom-y
                        // when the glyph crosses bottom.
                        if (scryend >= bottom && y < bottom)
                        {
                            charwiY = bottom - y;
                        }
                        else
                        {
                            charwiY = charheight;
                        }
                        int screnOffsetBase = (y + codestarty) * surface_width + x;
                        // In every case scrx-codestartx equals x and scry-codestarty equals y, so
                        // glyph pixel (charx, chary) maps to texture position (x+charx, y+chary).
                        for (chary = codestarty; chary < charwiY; ++chary)
                        {
                            for (charx = codestartx; charx < charwiX; ++charx)
                            {
                                //视频规律化.j，x，y
                                index = chary * charheight + charx;

                                //取每个点判断是否为1来分配颜色及1像素处理(0--charsize，如charsize=145/7=20(取做右移运算)).
                                bit = index >> 3;
                                // Bits are read row by row with a stride of charheight bits, byte
                                // index>>3 and bit 7-(index&7), most significant first. With
                                // charheight 12, pixel (4, 1) gives index 16, byte 2 of the glyph,
                                // mask 0x80.
                                codey = (byte)(index & 7);
                                codex = (byte)(databuf[bit + fDBCFontIndexInfo.dataoffset] & (1 << (7 - codey)));
                                if (codex != 0)
                                {
                                    // The eight neighbours of (x+charx, y+chary) are set; the
                                    // centre pixel is painted only when a neighbouring bit is also
                                    // set.
                                    scrbuf.SetPixel(scrx - codestartx + charx - 1, scry - codestarty + chary - 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx, scry - codestarty + chary - 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx + 1, scry - codestarty + chary - 1, acolor);
                                    scrbuf.SetPixel(scrx - codestartx + charx - 1, scry - codestarty + chary - 0, acolor); scrbuf.SetPixel(scrx - codestartx + charx + 1, scry - codestarty + chary - 0, acolor);
                                    scrbuf.SetPixel(scrx - codestartx + charx - 1, scry - codestarty + chary + 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx, scry - codestarty + chary + 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx + 1, scry - codestarty + chary + 1, acolor);
                                }

                            }
                            screnOffsetBase += surface_width;
                        }
                        {
                            // Advance by this glyph's own width once it has been drawn.
                            x += charwidth;
                        }
                    }
                }
            }
            else
            {
                // Codes of 256 and above use the SBC table; an absent code draws slot 0's bitmap.
                offset = FindSBC(code);
                Ss_SFontSBCIndexList fDBCFontIndexInfo = iSBCFontIndexList[offset];

                databuf = iSBCdata;
                {
                    // SBC cells are square, with the width field as both sides.
                    int charwidth = this.width;
                    int charheight = this.width;
                    int charsize = (charwidth * charheight + 7) >> 3;
                    int charx, chary, bit, index, codestarty, scry, charwiX, charwiY, codestartx, scrx, codey, codex;


                    int scrxend = x + charwidth, scryend = y + charheight;

                    // Same clipping rules as the DBC branch, using the cell side as the width.
                    if (x <= left - charwidth)
                    {
                        x += charwidth;
                        dataIndex += direction * 2;
                        continue;
                    }
                    else if (x < left)
                    {
                        scrx = left;
                        codestartx = left - x;
                    }
                    else if (x < right)
                    {
                        if (x >= right - charwidth)
                        {
                            codestartx = 0;
                            scrx = x;
                        }
                        else
                        {
                            codestartx = 0;
                            scrx = x;
                        }
                    }
                    else
                    {
                        return;
                    }


                    if (scrxend >= right && x < right)
                    {
                        charwiX = right - x;
                    }
                    else
                    {
                        charwiX = charwidth;
                    }

                    if (y <= top - (charheight))
                    {
                        return;
                    }
                    else if (y < top)
                    {
                        scry = top;
                        codestarty = top - y;
                    }
                    else if (y < bottom)
                    {
                        if (y >= bottom - charheight)
                        {
                            scry = y;
                            codestarty = 0;
                        }
                        else
                        {
                            scry = y;
                            codestarty = 0;
                        }
                    }
                    else
                    {
                        return;
                    }
                    if (scryend >= bottom && y < bottom)
                    {
                        charwiY = bottom - y;
                    }
                    else
                    {
                        charwiY = charheight;
                    }
                    int screnOffsetBase = (y + codestarty) * surface_width + x;
                    for (chary = codestarty; chary < charwiY; ++chary)
                    {
                        for (charx = codestartx; charx < charwiX; ++charx)
                        {
                            //视频规律化.j，x，y
                            index = chary * charheight + charx;
                            //取每个点判断是否为1来分配颜色及1像素处理
                            bit = index >> 3;
                            codey = (byte)(index & 7);
                            // Row stride is the cell side, so a 16-pixel cell uses 32 bytes; pixel
                            // (3, 2) is index 35, byte 4, mask 0x10.
                            codex = (byte)(databuf[bit + fDBCFontIndexInfo.dataoffset] & (1 << (7 - codey)));
                            if (codex != 0)
                            {
                                // Same eight-neighbour painting as the DBC branch.
                                scrbuf.SetPixel(scrx - codestartx + charx - 1, scry - codestarty + chary - 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx, scry - codestarty + chary - 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx + 1, scry - codestarty + chary - 1, acolor);
                                scrbuf.SetPixel(scrx - codestartx + charx - 1, scry - codestarty + chary - 0, acolor); scrbuf.SetPixel(scrx - codestartx + charx + 1, scry - codestarty + chary - 0, acolor);
                                scrbuf.SetPixel(scrx - codestartx + charx - 1, scry - codestarty + chary + 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx, scry - codestarty + chary + 1, acolor); scrbuf.SetPixel(scrx - codestartx + charx + 1, scry - codestarty + chary + 1, acolor);

                            }

                        }
                        screnOffsetBase += surface_width;
                    }
                    x += charwidth;
                }
            }
            // Move to the next code unit, backwards in reverse mode. The skip branches step
            // dataIndex themselves before continue, because continue bypasses this line.
            dataIndex += direction * 2;
        }
    }

    /// <summary>
    /// Same reading, clipping and glyph lookup as DrawFontsHorizontalRange, but each set bit paints
    /// exactly one pixel, so output stays within the clipped glyph area.
    /// </summary>
    public void DrawFontsHorizontal(Texture2D scrbuf, byte[] str, int x, int y, Color acolor, bool reverse)
    {
        int length = (int)(str.Length / 2 + 0);
        byte[] cstr = str;
        int offset;
        byte[] databuf;
        int left = rcsx, top = rcsy, right = rcex, bottom = rcey;
        int surface_width = scrbuf.width, surface_heigth = scrbuf.height;

        if (left < 0)
            left = 0;
        if (left >= surface_width)
            return;
        if (top < 0)
            top = 0;
        if (top >= surface_heigth)
            return;
        if (right < 0)
            return;
        if (bottom < 0)
            return;
        if (right >= surface_width)
            right = surface_width;
        if (bottom >= surface_heigth)
            bottom = surface_heigth;


        int direction;
        if (reverse)
            direction = -1;
        else
            direction = 1;
        int dataIndex;

        // Reverse mode starts from the last code unit; for a 6-byte string dataIndex begins at 4
        // and steps down by 2.
        dataIndex = reverse ? (length * 2 - 2) : (0);
        for (int i = 0; i < length; i++)
        {
            ushort code = BitConverter.ToUInt16(cstr, dataIndex);
            if (code < 256)
            {
                // Only a line feed is skipped, and x does not advance for it.
                if (code != '\n')
                {
                    offset = FindDBC(code);
                    Ss_SFontDBCIndexList fDBCFontIndexInfo = iDBCFontIndexList[offset];
                    databuf = iDBCdata;

                    {
                        int charwidth = fDBCFontIndexInfo.charwidth;
                        int charheight = width;
                        int charsize = (charwidth * charheight + 7) >> 3;
                        int charx, chary, bit, index, codestarty, scry, charwiX, charwiY, codestartx, scrx, codey, codex;

                        int scrxend = x + charwidth, scryend = y + charheight;

                        // Clipping follows the same rules as DrawFontsHorizontalRange: glyphs left
                        // of the clip are skipped, and a glyph past right or outside the vertical
                        // range stops the whole string.
                        if (x <= left - charwidth)
                        {
                            x += charwidth;
                            dataIndex += direction * 2;
                            continue;
                        }
                        else if (x < left)
                        {
                            scrx = left;
                            codestartx = left - x;
                        }
                        else if (x < right)
                        {
                            if (x >= right - charwidth)
                            {
                                codestartx = 0;
                                scrx = x;
                            }
                            else
                            {
                                codestartx = 0;
                                scrx = x;
                            }
                        }
                        else
                        {
                            return;
                        }


                        if (scrxend >= right && x < right)
                        {
                            charwiX = right - x;
                        }
                        else
                        {
                            charwiX = charwidth;
                        }

                        if (y <= top - (charheight))
                        {
                            return;
                        }
                        else if (y < top)
                        {
                            scry = top;
                            codestarty = top - y;
                        }
                        else if (y < bottom)
                        {
                            if (y >= bottom - charheight)
                            {
                                scry = y;
                                codestarty = 0;
                            }
                            else
                            {
                                scry = y;
                                codestarty = 0;
                            }
                        }
                        else
                        {
                            return;
                        }
                        if (scryend >= bottom && y < bottom)
                        {
                            charwiY = bottom - y;
                        }
                        else
                        {
                            charwiY = charheight;
                        }
                        int screnOffsetBase = (y + codestarty) * surface_width + x;
                        for (chary = codestarty; chary < charwiY; ++chary)
                        {
                            for (charx = codestartx; charx < charwiX; ++charx)
                            {
                                //视频规律化.j，x，y
                                index = chary * charheight + charx;

                                //取每个点判断是否为1来分配颜色及1像素处理(0--charsize，如charsize=145/7=20(取做右移运算)).
                                bit = index >> 3;
                                codey = (byte)(index & 7);
                                // Same MSB-first bit addressing, with a row stride of charheight
                                // bits.
                                codex = (byte)(databuf[bit + fDBCFontIndexInfo.dataoffset] & (1 << (7 - codey)));
                                if (codex != 0)
                                {
                                    // Writes glyph pixel (charx, chary) at (x+charx, y+chary).
                                    // Unity's SetPixel counts rows upward from the bottom, and the
                                    // change shows only after the texture's Apply is called.
                                    scrbuf.SetPixel(scrx + charx - codestartx, scry + chary - codestarty, acolor);
                                }

                            }
                            screnOffsetBase += surface_width;
                        }
                        {
                            x += charwidth;
                        }
                    }
                }
            }
            else
            {
                // Codes of 256 and above use square SBC cells, with slot 0 as the fallback for
                // absent codes.
                offset = FindSBC(code);
                Ss_SFontSBCIndexList fDBCFontIndexInfo = iSBCFontIndexList[offset];

                databuf = iSBCdata;
                {
                    int charwidth = this.width;
                    int charheight = this.width;
                    int charsize = (charwidth * charheight + 7) >> 3;
                    int charx, chary, bit, index, codestarty, scry, charwiX, charwiY, codestartx, scrx, codey, codex;


                    int scrxend = x + charwidth, scryend = y + charheight;

                    if (x <= left - charwidth)
                    {
                        x += charwidth;
                        dataIndex += direction * 2;
                        continue;
                    }
                    else if (x < left)
                    {
                        scrx = left;
                        codestartx = left - x;
                    }
                    else if (x < right)
                    {
                        if (x >= right - charwidth)
                        {
                            codestartx = 0;
                            scrx = x;
                        }
                        else
                        {
                            codestartx = 0;
                            scrx = x;
                        }
                    }
                    else
                    {
                        return;
                    }


                    if (scrxend >= right && x < right)
                    {
                        charwiX = right - x;
                    }
                    else
                    {
                        charwiX = charwidth;
                    }

                    if (y <= top - (charheight))
                    {
                        return;
                    }
                    else if (y < top)
                    {
                        scry = top;
                        codestarty = top - y;
                    }
                    else if (y < bottom)
                    {
                        if (y >= bottom - charheight)
                        {
                            scry = y;
                            codestarty = 0;
                        }
                        else
                        {
                            scry = y;
                            codestarty = 0;
                        }
                    }
                    else
                    {
                        return;
                    }
                    if (scryend >= bottom && y < bottom)
                    {
                        charwiY = bottom - y;
                    }
                    else
                    {
                        charwiY = charheight;
                    }
                    int screnOffsetBase = (y + codestarty) * surface_width + x;
                    for (chary = codestarty; chary < charwiY; ++chary)
                    {
                        for (charx = codestartx; charx < charwiX; ++charx)
                        {
                            //视频规律化.j，x，y
                            index = chary * charheight + charx;
                            //取每个点判断是否为1来分配颜色及1像素处理
                            bit = index >> 3;
                            codey = (byte)(index & 7);
                            // Row stride here is the cell side, the width field.
                            codex = (byte)(databuf[bit + fDBCFontIndexInfo.dataoffset] & (1 << (7 - codey)));
                            if (codex != 0)
                            {
                                scrbuf.SetPixel(scrx + charx - codestartx, scry + chary - codestarty, acolor);

                            }

                        }
                        screnOffsetBase += surface_width;
                    }
                    // Advance by one cell side.
                    x += charwidth;
                }
            }
            // Next code unit, forwards or backwards by 2 bytes.
            dataIndex += direction * 2;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs once before this component's first Update; LoadFont returns 0 and the result is
        // discarded.
        Debug.Log("Font Start!!!!!!");
        LoadFont("flib");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
