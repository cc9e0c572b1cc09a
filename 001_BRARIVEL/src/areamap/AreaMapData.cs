/*
 * Holds an area map as a header plus a list of icon records and converts it to and from a flat
 * byte layout: first the marshaled header, then each icon as a fixed-size marshaled block.
 * ReadBinaryData takes the icon count from the header and returns the bytes it consumed.
 * WriteBinaryData writes whatever is in the list, so the header count must be set to match before
 * writing for the data to read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;



namespace areamap
{
    // アイコンエリア情報.
    public struct SIconData
    {
        public int id;          // ステージID.
        /// <summary>
        /// The fixed marshaled length keeps every icon record the same size, which lets reading
        /// step through the records by Marshal.SizeOf.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 66)]
        public string name;     // ステージ名.
        public Vector3 position;    // 配置座標.

        public SIconData(int id, string name, Vector3 position)
        {
            this.id = id;
            this.name = name;
            this.position = position;
        }
    }

    // エリアマップ全体情報.
    public class AreaMapData
    {
        private SIconHeaderData m_header = new SIconHeaderData();
        private List<SIconData> m_iconList = new List<SIconData>();

        public SIconHeaderData Header
        {
            get { return m_header; }
            set { m_header = value; }
        }

        public List<SIconData> IconList
        {
            get { return m_iconList; }
        }


        public void WriteBinaryData(MemoryStream ms)
        {
            var headerSize = Marshal.SizeOf(typeof(SIconHeaderData));
            int prevReadIndex = 0;

            var buffer = Util.StructureToBytes(m_header, headerSize);
            // The header always goes first in the stream, followed directly by the icon records.
            ms.Write(buffer, prevReadIndex, headerSize);
            prevReadIndex += headerSize;

            var iconSize = Marshal.SizeOf(typeof(SIconData));
            foreach (var iconData in m_iconList)
            {
                buffer = Util.StructureToBytes(iconData, iconSize);
                ms.Write(buffer, 0, iconSize);
                prevReadIndex += iconSize;
            }
        }

        public int ReadBinaryData(Byte[] buffer, int offset)
        {
            int prevReadIndex = 0;

            var headerSize = Marshal.SizeOf(typeof(SIconHeaderData));
            m_header.count = 0;
            // With three icons in the header, the method reads the header and three records and
            // returns the header size plus three record sizes; the caller can continue at offset
            // plus that value.
            m_header = (SIconHeaderData)Util.BytesToStructure(buffer, offset, headerSize, typeof(SIconHeaderData));
            offset += headerSize;
            prevReadIndex += headerSize;


            var iconSize = Marshal.SizeOf(typeof(SIconData));
            // The old list is cleared, so reading replaces the icons rather than appending to
            // them.
            m_iconList.Clear();
            for (int i = 0; i < m_header.count; ++i)
            {
                SIconData iconData = new SIconData();
                iconData = (SIconData)Util.BytesToStructure(buffer, offset, iconSize, typeof(SIconData));
                offset += iconSize;
                prevReadIndex += iconSize;

                m_iconList.Add(iconData);
            }


            return prevReadIndex;
        }

        public void SetHeaderCount(int count)
        {
            m_header.count = count;
        }

        public void SetHeaderBgName(string bgName)
        {
            m_header.bgName = bgName;
        }

        public void AddIconList(SIconData data)
        {
            m_iconList.Add(data);
        }

        public void ClearIconList()
        {
            m_iconList.Clear();
        }
    }
}
