/*
 * Reads a dBase table file (.dbf) and turns it into a text report: header data, each field
 * descriptor, the record count and the values of each record not marked deleted.
 * readdBaseFile2String drives this. Dbheader3 reads the 32-byte file header, and Field objects
 * read 32-byte descriptors until the end marker. The stream then jumps to the header size, where
 * each Row reads one record using the field list for types and widths. Any exception is caught and
 * its text appended to the report, so callers always get a string back.
 */
using BralaRa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace dBase
{
    public class DBase
    {
        /// <summary>
        /// Holds the file header as read from disk. BinaryReader reads little-endian, which matches
        /// the on-disk byte order of the count and size fields.
        /// </summary>
        private class Dbheader3
        {
            //32 Bytes
            public byte id;
            public byte jahr, monat, tag;
            public uint anzrec;
            //scf entspricht: offset+ anz_records*OBJEKTLAENGE;
            public ushort headersize;  //Dateikopf
            public ushort recsize;  //Datensatz, inkl 1 byte f. Löschkennung
            public byte[] dummy = new byte[20];

            public Dbheader3()
            {
                id = 0;
                jahr = 0;
                tag = 0;
                monat = 0;
                anzrec = 0;
                headersize = 0;
                recsize = 0;
            }
            public void load(System.IO.BinaryReader inStream)
            {
                // Reads 1+1+1+1+4+2+2 bytes, plus the 20 skipped below, for exactly 32. The stream
                // then stands at the first field descriptor.
                id = inStream.ReadByte();
                jahr = inStream.ReadByte();
                monat = inStream.ReadByte();
                tag = inStream.ReadByte();
                anzrec = inStream.ReadUInt32();
                headersize = inStream.ReadUInt16();  //Dateikopf
                recsize = inStream.ReadUInt16();  //Datensatz, inkl 1 byte f. Löschkennung
                // make sure the block is fully read
                for (int i = 0; i < 20; i++)
                {
                    inStream.ReadByte();
                }
            }
            public override string ToString()
            {
                // The year byte is added to 1900, so the shown year runs from 1900 to 2155.
                return "Id: " + id.ToString() + "\r\n" +
                    "Datum: " + (1900 + jahr).ToString() + "." + monat.ToString() + "." + tag.ToString() + "\r\n" +
                    "Anz-Datensätze: " + anzrec.ToString() + "\r\n" +
                    "Headersize: " + headersize.ToString() + "\r\n" +
                    "Länge eines Datensatzes: " + recsize.ToString();
            }
        }
        /// <summary>
        /// One field descriptor. typ holds the type code, with 'N' replaced below. size is the
        /// field width in bytes within a record, and nk is the number of decimals.
        /// </summary>
        private class Field
        {
            public string fieldname;
            public char typ;
            public uint fieldadr =0;
            public byte size;
            public byte nk;
            public ushort offset;
            StringBuilder sb = new StringBuilder();


            public Field()
            {
                fieldname = "";
                typ = ' ';
                fieldadr = 0;
                size = 0;
                nk = 0;
                offset = 0;
            }
            public void load(System.IO.BinaryReader inStream)
            {
                //32 Bytes
                byte[] namebytes = inStream.ReadBytes(11);
                fieldname = "";
                sb.Clear();
                // The name ends at the first zero byte or after 11 bytes. Each byte becomes the
                // char with the same code.
                foreach (byte b in namebytes)
                {
                    if (b == 0) break;
                    char c = (char)b;
                    sb.Append(c.ToString());
                }
                fieldname = sb.ToString();

                // The descriptor is 11 name bytes, type, 4 address bytes, size, decimals and 14
                // skipped bytes, 32 in all.
                typ = (char)inStream.ReadByte();
                fieldadr = inStream.ReadUInt32();
                size = inStream.ReadByte();
                nk = inStream.ReadByte();
                // 'N' with zero decimals becomes 'I' and is parsed as a whole number; with
                // decimals it becomes 'F' and is parsed as a decimal. A file type 'F' takes the
                // same 'F' path.
                if (typ.Equals('N'))
                {
                   if(nk == 0) typ = 'I';
                   else typ = 'F';
                }
                // make sure the block is fully read
                for (int i = 0; i < 14; i++)
                {
                    inStream.ReadByte();
                }
            }
            public override string ToString()
            {
                return 
                "fieldname: " + fieldname + "\r\n"+
                "Typ: " + typ.ToString() + "\r\n" +
                "size: " + size.ToString() + "\r\n" +
                "nk: " + nk.ToString() + "\r\n"; 
            }
        }
        private class Row
        {
            StringBuilder sb = new StringBuilder();
            byte[] fieldbytes = new byte[255];

            public List<Object> attribs = new List<object>();
            public Row()
            {
            }
            public void printFields(StringBuilder sb)
            {
                // Each value is followed by five spaces and the row ends with a line break.
                // Numbers print in the current culture.
                foreach(object s in attribs)
                 {
                    sb.Append(s.ToString());
                    sb.Append("     ");
                 }
                sb.AppendLine();
            }
            /// <summary>
            /// eine Zeile aus der dBase-Datei (.dbf) lesen
            /// </summary>
            /// <param name="inStream"></param>
            /// <param name="fieldlist"></param>
            public void loadRow(System.IO.BinaryReader inStream, List<Field> fieldlist)
            {
                // Field widths must add up to recsize minus the flag byte; any type code without a
                // case here reads no bytes, so every later field and record is read from the wrong
                // offset. 'M' reads its block number and adds nothing, as no .dbt is opened.
                foreach (Field f in fieldlist)
                {
                    switch (f.typ)
                    {
                        case 'C':
                            string name;
                            // The bytes become chars one to one and are then trimmed, so "ABC   "
                            // gives "ABC". If the file ends inside a record, ReadBytes returns
                            // fewer bytes, and the index loop below then throws into the caller's
                            // catch.
                            fieldbytes = inStream.ReadBytes(f.size);
                            sb.Clear();
                            for(int i=0;i<f.size;i++)
                            {
                                sb.Append(((char)fieldbytes[i]).ToString());
                            }
                             name = sb.ToString();
                            attribs.Add(name.Trim());
                            break;
                        case 'I':
                            fieldbytes = inStream.ReadBytes(f.size);
                            sb.Clear();
                            for (int i = 0; i < f.size; i++)
                            {
                                sb.Append(((char)fieldbytes[i]).ToString());
                            }
                            string intText = sb.ToString();
                            long intValue;
                            // The raw text including padding spaces is passed to long.TryParse,
                            // which accepts surrounding blanks; blank or too large values become
                            // 0.
                            if (long.TryParse(intText, out intValue))
                                attribs.Add(intValue);
                            else
                                attribs.Add(0);
                            break;
                        case 'F':
                            fieldbytes = inStream.ReadBytes(f.size);
                            sb.Clear();
                            for (int i = 0; i < f.size; i++)
                            {
                                sb.Append(((char)fieldbytes[i]).ToString());
                            }
                            // The text is trimmed and parsed with the invariant culture, allowing
                            // only a sign and a point. " -12.50" gives decimal -12.50. Blank text,
                            // a comma, a thousands separator or an exponent gives double 0.0.
                            string h = sb.ToString().Trim();
                            decimal d;
                            if (decimal.TryParse(h, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                                System.Globalization.CultureInfo.InvariantCulture, out d))
                                attribs.Add(d);
                            else
                                attribs.Add(0.0);

                            break;
                        case 'L':
                            fieldbytes = inStream.ReadBytes(f.size);
                            // The bytes are decoded as ASCII and trimmed before the true check.
                            string flag = Encoding.ASCII.GetString(fieldbytes).Trim();
                            // Only these exact texts count as true; "F", "N" or "?" give false.
                            if (flag.Equals("T") || flag.Equals("t") || flag.Equals("Y") || flag.Equals("y") || flag.Equals("True") || flag.Equals("Wahr"))
                                attribs.Add(true);
                            else attribs.Add(false);
                            break;
                        case 'D':
                            fieldbytes = inStream.ReadBytes(f.size);
                            sb.Clear();
                            for (int i = 0; i < f.size; i++)
                            {
                                sb.Append(((char)fieldbytes[i]).ToString());
                            }
                            // The date stays raw, untrimmed text and is not turned into a date
                            // value.
                            name = sb.ToString();
                            attribs.Add(name);
                            break;
                        case 'M':
                            fieldbytes = inStream.ReadBytes(f.size);
                            break;
                    }
                }
           }
        }

        /// <summary>
        /// Returns the full report, or on error the part built so far followed by the file name and
        /// the exception text.
        /// </summary>
        public string readdBaseFile2String(string filename)
        {
            StringBuilder sb = new StringBuilder();
            
            List<Row> rowlist = new List<Row>();

            System.IO.FileStream fs =null;
            System.IO.BinaryReader br = null;
            try
            {
                Dbheader3 header = new Dbheader3();
                // Opened read-only, so the file is never changed.
                fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                br = new System.IO.BinaryReader(fs);
                header.load(br);
                 
                sb.AppendLine("Header: ");
                sb.AppendLine(header.ToString());

                //Zugriff auf die Felder
                List<Field> fieldlist = new List<Field>();
                // Descriptors are read until the byte after one is 13, the end marker; otherwise
                // the stream steps back one byte so that byte starts the next descriptor.
                // The records start at headersize.
                while (true)
                {
                    Field field = new Field();
                    
                    field.load(br);
                    fieldlist.Add(field);
                    long pos = fs.Position;
                    byte b = br.ReadByte();
                    if(b==13)
                    {
                        break;
                    }
                    else
                    {
                        fs.Seek(pos, System.IO.SeekOrigin.Begin);
                    }
                }

                sb.AppendLine();
                sb.AppendLine("Felder");
                foreach (Field f in fieldlist)
                {
                    sb.AppendLine(f.ToString());
                }

                fs.Seek(header.headersize, System.IO.SeekOrigin.Begin);
                // Each record starts with a flag byte: 26 or the end of the file ends the data,
                // '*' marks a deleted record. A deleted record is still read in full to keep the
                // stream aligned, then dropped.
                while (fs.Position < fs.Length)
                {
                    byte loeschkennung = br.ReadByte();
                    if (loeschkennung == 26) break;
                    
                    Row currentrow = new Row();
                    currentrow.loadRow(br, fieldlist);
                    // '*' is compared as its character code 42; any other flag value, a space
                    // included, keeps the record.
                    if (loeschkennung != '*')rowlist.Add(currentrow);
                }
                // The count leaves out deleted records and a record cut short by the end marker.
                sb.AppendLine("anzDatensaetze:" + rowlist.Count.ToString());
                foreach(Row currentrow in rowlist)
                {
                    currentrow.printFields(sb);
                }

                // Both the success path here and the catch below close the reader and the stream.
                br.Close();
                fs.Close();
            
            }
            catch (Exception e)
            {
                sb.AppendLine("Fehler beim Öffnen der Datei:");
                sb.Append("  ");
                sb.AppendLine(filename);
                sb.AppendLine("Fehlermeldung:");
                sb.Append("  ");
                sb.AppendLine(e.ToString());
                if (br != null) br.Close();
                if (fs != null) fs.Close();
            }
            return sb.ToString();

        }
    }
}
