/*
 * Serves as the base for parsers that turn one tokenized line into data. Each subclass names the
 * line it handles through LineId and fills in Parse, while the base holds the DataFactory and
 * ParserState given to the constructor and one StringParser per instance for token conversion.
 * Callers go through TryParse, which runs Parse and keeps any exception from escaping.
 */
#region Using Directives

using AlneLor.IO.Parser;

using AlneLor.Data;

#endregion

namespace AlneLor.Data.TrackSurvey.Import.ArrayParser
{
    public abstract class ArrayParserBase
    {
        private readonly StringParser stringParser = new StringParser();
        private DataFactory dataFactory;
        private ParserState parserState;

        public abstract string LineId { get; }

        public abstract void Parse(string[] arrTokens);

        protected DataFactory Datafactory
        {
            get
            {
                return this.dataFactory;
            }
            set
            {
                this.dataFactory = value;
            }
        }

        protected ParserState CurrentState
        {
            get
            {
                return this.parserState;
            }
            set
            {
                this.parserState = value;
            }
        }

        protected StringParser Basicparser
        {
            get
            {
                return this.stringParser;
            }
        }

        public ArrayParserBase(DataFactory datafactory, ParserState parserstate)
        {
            this.Datafactory = datafactory;
            this.CurrentState = parserstate;
        }

        /// <summary>
        /// Any exception from Parse stops in an attached debugger and is then dropped, so this
        /// method returns normally whether or not Parse succeeded.
        /// </summary>
        public void TryParse(string[] arrTokens)
        {
            try
            {
                this.Parse(arrTokens);
            }
            catch (System.Exception) 
            {
                // stacktrace required
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
