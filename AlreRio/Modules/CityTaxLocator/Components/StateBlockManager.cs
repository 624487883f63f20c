/*
 * Splits a text report into per-state blocks and hands out each block as a StateItem. States first
 * calls StateList, which scans the whole stream for state start tags, records line ranges and then
 * rewinds. It then reads each range with ReadToLine and ReadLine. mLineNum counts the lines read
 * so far, so every step relies on reads only moving forward.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

namespace AlreRio.Modules.CityTaxLocator.Components
{
    public class StateBlockManager : IDisposable
    {
        private readonly StreamReader mDataFile;
        private long mLineNum = 0;

        public StateBlockManager(FileStream fs)
        {
            // Rewinds the caller's stream, so the stream must be seekable. Disposing this object
            // closes the stream.
            fs.Position = 0;
            mDataFile = new StreamReader(fs);
        }

        /// <summary>
        /// Iterates over the States and StateBlocks in the IO stream
        /// </summary>
        /// <returns></returns>
        public IEnumerable<StateItem> States()
        {
            // The iterator is lazy: this scan runs on the first MoveNext, not when States is
            // called.
            List<StateBlock> stateBlocks = this.StateList;
            foreach (StateBlock tempStateBlock in stateBlocks)
            {
                System.Text.StringBuilder rows = new System.Text.StringBuilder();

                // Reads up to and including the first city line. Blocks come in ascending order,
                // so ReadToLine never has to go backwards.
                rows.AppendLine(this.ReadToLine(tempStateBlock.StartLineNumOfCityRow));

                while (mLineNum < tempStateBlock.EndLineNumOfCityRow)
                {
                    rows.AppendLine(this.ReadLine());
                }

                // Each city takes three lines. For city rows 7 to 36 the count is (36 - 7 + 1) / 3
                // = 10, and integer division drops any partial entry.
                yield return new StateItem(rows.ToString(),
                    (tempStateBlock.EndLineNumOfCityRow - tempStateBlock.StartLineNumOfCityRow + 1) / 3,
                    tempStateBlock.StateName);
            }
        }

        private class StateBlock
        {
            private readonly long mEndLineOfStateBlock;
            private readonly long mStartLineOfStateBlock;
            private readonly long mStartLineNumOfCityRow;
            private readonly long mEndLineNumOfCityRow;
            private readonly string mStateName;
            public StateBlock(long startLineOfStateBlock, long endLineOfStateBlock, string stateName)
            {
                this.mStartLineOfStateBlock = startLineOfStateBlock;
                this.mEndLineOfStateBlock = endLineOfStateBlock;
                this.mStateName = stateName;
                // Skips the first six lines of the block.
                this.mStartLineNumOfCityRow = this.mStartLineOfStateBlock + 6;
                this.mEndLineNumOfCityRow = this.mEndLineOfStateBlock;
            }
            public long StartLineNumOfCityRow
            {
                get { return mStartLineNumOfCityRow; }
            }
            public long EndLineNumOfCityRow
            {
                get { return mEndLineNumOfCityRow; }
            }
            public string StateName
            {
                get { return mStateName; }
            }
        }

        #region "list State blocks"
        private List<StateBlock> StateList
        {
            get
            {
                List<StateBlock> result = new List<StateBlock>();

                string curLine = this.ReadToLine(2);
                string curStateName;

                if (this.IsStartPosition(curLine, out curStateName))
                {
                    do
                    {
                        long stateStartLineNum, stateEndLineNum;

                        bool IsFileEnd;
                        string nextState;

                        stateStartLineNum = this.mLineNum - 1;
                        stateEndLineNum = this.GetLastLineNumOfState(out IsFileEnd, out nextState);
                        result.Add(new StateBlock(stateStartLineNum, stateEndLineNum, curStateName));

                        curStateName = nextState;
                        if (IsFileEnd)
                            break;
                    } while (true);
                }
                else
                {
                    throw new FileFormatException();
                }

                // Rewinds and resets the counter so States can read the blocks from the top.
                this.mDataFile.BaseStream.Position = 0;
                this.mLineNum = 0;
                return result;
            }
        }

        private bool IsStartPosition(string line, out string stateName)
        {            
            if (line.IndexOf(AlreRio.Modules.Resource.Strings.StartTag) != -1) // match start tag
            {
                // Takes the 40 characters after the first colon. A tag line with fewer than 40
                // characters after it makes Substring throw.
                stateName = line.Substring(line.IndexOf(":") + 1, 40);
                stateName = stateName.TrimStart(" ".ToCharArray());
                stateName = stateName.TrimEnd(" ".ToCharArray());
                return true;
            }
            stateName = null;
            return false;
        }

        private string ReadLine()
        {
            string result = this.mDataFile.ReadLine();
            if (result != null) mLineNum++;
            return result;
        }

        private string ReadToLine(long lineNum)
        {
            if (lineNum < this.mLineNum)
                throw new ArgumentException(AlreRio.Modules.Resource.Strings.StateBlockManager_InvalidLineNum);

            long offset = lineNum - mLineNum;
            // Already on lineNum, so null is returned and States appends an empty line.
            if (offset == 0) return null; //current line = lineNum, no read

            string result = null; int i = 0;
            while (i < offset)
            {
                result = ReadLine();
                if (result == null) return null; //no more line to read
                i++;
            }

            return result;
        }

        #endregion

        private long GetLastLineNumOfState(out bool IsFileEnd, out string stateName)
        {
            string curLine = ReadLine();

            while (!this.IsStartPosition(curLine, out stateName))
            {
                curLine = this.ReadLine();
                if (curLine == null)
                {
                    IsFileEnd = true;
                    // At the end of the stream, mLineNum is the last line read, because ReadLine
                    // does not count the null.
                    return mLineNum;
                }

            }

            IsFileEnd = false;
            return mLineNum - 2;
        }

        #region "IDisposable"
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                mDataFile.Close();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
