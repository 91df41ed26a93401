/*
 * Holds a fixed array of 768 class-tree nodes, all created up front so that no slot is null.
 * Binary reads fill the nodes in order until the byte budget runs out and reset the rest to
 * unused. The XML form lists every node as a TreeNode element tagged with its index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ClassTreeNodes : IAdrObjectBlock, IXmlConvertible
    {
        private const int MaximumTreeNodes = 768;
        private readonly ClassTreeNode[] nodes;

        public ClassTreeNodes()
        {
            this.nodes = new ClassTreeNode[ClassTreeNodes.MaximumTreeNodes];
            for (int i = 0; i < this.nodes.Length; i++)
            {
                this.nodes[i] = new ClassTreeNode();
            }
        }

        public int DataLength
        {
            // Assumes every node has the first node's length; with nine-byte nodes this is 9 * 768
            // = 6912.
            get { return nodes[0].DataLength * nodes.Length; }
        }

        public int Length
        {
            get { return nodes.Length; }
        }

        public long Read(Stream input, long maximumLength)
        {
            long bytesRead = 0;
            long byteCount = maximumLength;
            foreach (ClassTreeNode treeNode in this.nodes)
            {
                if (byteCount > 0)
                {
                    // Each node gets the remaining budget; a leftover of 1 to 8 bytes makes that
                    // node's Read throw ArgumentException.
                    long read = treeNode.Read(input, byteCount);
                    bytesRead += read;
                    byteCount -= read;
                }
                else
                {
                    treeNode.Reset();
                }
            }

            return bytesRead;
        }

        public bool Write(Stream output)
        {
            foreach (ClassTreeNode treeNode in this.nodes)
            {
                treeNode.Write(output);
            }
            return (true);
        }

        #region IAdrObjectBlock Members

        public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
        {
            List<byte> allData = inputData.ToList();
            int length = this.nodes[0].DataLength;
            // Only nodes that fit whole in maximumLength are read. For example, 100 bytes of
            // nine-byte nodes give 11 nodes and consume 99 bytes, and the remaining nodes are
            // reset.
            int nodeCount = Math.Min(this.nodes.Length, maximumLength / length);
            for (int nodeIndex = 0; nodeIndex < this.nodes.Length; nodeIndex++)
            {
                var node = this.nodes[nodeIndex];
                if (nodeIndex < nodeCount)
                {
                    node.Read(allData.Skip(length * nodeIndex).Take(length), length);
                }
                else
                {
                    node.Reset();
                }
            }
            // Only the bytes of the nodes actually read are consumed; the rest of the sequence
            // goes to the next block.
            return (allData.Skip(length * nodeCount));
        }

        public object FromXmlElement(XmlElement element)
        {
            // Non-element children are skipped. Nodes past the last child element keep their
            // current state, and more than 768 elements run past the array.
            int i = 0;
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement childElement = node as XmlElement;
                if (childElement != null)
                {
                    this.nodes[i] = this.nodes[i].FromXmlElement(childElement) as ClassTreeNode;
                    i++;
                }
            }
            return (this);
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            var treeElement = document.CreateElement("ClassTree");
            foreach (var element in this.nodes.Select((node, index) => node.ToXmlElement(document, index)))
            {
                treeElement.AppendChild(element);
            }
            return (treeElement);
        }

        #endregion

        public ClassTreeNode this[int i]
        {
            get { return this.nodes[i]; }
        }
    }
}
