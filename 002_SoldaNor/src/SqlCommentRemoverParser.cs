using System.Collections.Generic;
using System.Text.RegularExpressions;				

using Antlr.Runtime;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

using IDictionary	= System.Collections.IDictionary;
using Hashtable 	= System.Collections.Hashtable;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.5.1")]
public class SqlCommentRemoverParser : Parser
{
    internal static readonly string[] tokenNames = new string[] {
        "<invalid>", 
		"<EOR>", 
		"<DOWN>", 
		"<UP>", 
		"COMMENT", 
		"FIELD", 
		"STRING", 
		"STUFF"
    };
    public const int EOF=-1;
    public const int COMMENT=4;
    public const int FIELD=5;
    public const int STRING=6;
    public const int STUFF=7;

    public SqlCommentRemoverParser(ITokenStream input)
        : this(input, new RecognizerSharedState()) {
    }
    public SqlCommentRemoverParser(ITokenStream input, RecognizerSharedState state)
        : base(input, state) {
    }

    override public string GrammarFileName
    {
    	get { return "D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g";} 
    }
    public override string[] TokenNames {
		get { return tokenNames; }
    }

    // $ANTLR start "parse"
    [GrammarRule("parse")]
    public string parse()
    {
    		string text= null;
        try 
    	{
            string s = default(string);


    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:48:2: (s= sql EOF )
    	    DebugEnterAlt(1);
    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:48:4: s= sql EOF
    	    {
    	    	DebugLocation(48, 5);
    	    	PushFollow(Follow._sql_in_parse41);
    	    	s = sql();
    	    	PopFollow();
    	    	DebugLocation(48, 9);
    	    	Match(input,EOF,Follow._EOF_in_parse43); 

    	    								text = s;
    	    						
    	    }

        }
		catch (RecognitionException re) 
		{
			ReportError(re);
			Recover(input,re);
		}
		finally 
    	{
        }
        return text;
    }
    // $ANTLR end "parse"

    // $ANTLR start "sql"
    [GrammarRule("sql")]
    private string sql()
    {
    		string text= null;
        	string s2 = default(string);


        try 
    	{
    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:52:2: ( (s2= stuff | comment )+ )
    	    DebugEnterAlt(1);
    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:52:4: (s2= stuff | comment )+
    	    {
    	    	DebugLocation(52, 4);
    	    	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:52:4: (s2= stuff | comment )+
    	    	int cnt1 = 0;
    	    	try { DebugEnterSubRule(1);
    	    	while (true)
    	    	{
    	    	    int alt1 = 3;
    	    	    try { DebugEnterDecision(1, false);
    	    	    int LA1_0 = input.LA(1);
    	    	    
    	    	    if ((LA1_0 == STUFF))
    	    	    {
    	    	        alt1 = 1;
    	    	    }
    	    	    else if ((LA1_0 == COMMENT))
    	    	    {
    	    	        alt1 = 2;
    	    	    }
    	    	    
    	    	    	} finally { DebugExitDecision(1); }
    	    	    switch (alt1) 
    	    		{
    	    			case 1 :
    	    			    DebugEnterAlt(1);
    	    			    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:52:5: s2= stuff
    	    			    {
    	    			    	DebugLocation(52, 7);
    	    			    	PushFollow(Follow._stuff_in_sql59);
    	    			    	s2 = stuff();
    	    			    	PopFollow();
    	    			    	DebugLocation(52, 12);
    	    			     	text += s2; 
    	    			    
    	    			    }
    	    			    break;
    	    			case 2 :
    	    			    DebugEnterAlt(2);
    	    			    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:53:6: comment
    	    			    {
    	    			    	DebugLocation(53, 6);
    	    			    	PushFollow(Follow._comment_in_sql65);
    	    			    	comment();
    	    			    	PopFollow();
    	    			    
    	    			    }
    	    			    break;
    	    	
    	    			default:
    	    			    if (cnt1 >= 1) goto loop1;
    	    		    
    	    		            EarlyExitException eee1 = new EarlyExitException(1, input);
    	    		            DebugRecognitionException(eee1);
    	    		            throw eee1;
    	    	    }
    	    	    cnt1++;
    	    	}
    	loop1:
    		;	// Stops C# compiler whining that label 'loop1' has no statements

    	} finally { DebugExitSubRule(1); }

    	    }

        }
		catch (RecognitionException re) 
		{
			ReportError(re);
			Recover(input,re);
		}
		finally 
    	{
        }
        return text;
    }
    // $ANTLR end "sql"

    // $ANTLR start "stuff"
    [GrammarRule("stuff")]
    private string stuff()
    {
    		string text= null;
        IToken STUFF2 = default(IToken);

        try 
    	{
    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:57:2: ( STUFF )
    	    DebugEnterAlt(1);
    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:57:4: STUFF
    	    {
    	    	DebugLocation(57, 4);
    	    	STUFF2=(IToken)Match(input,STUFF,Follow._STUFF_in_stuff80); 
    	    	DebugLocation(57, 11);
    	     	text = (STUFF2!=null?STUFF2.Text:null); 
    	    
    	    }

        }
		catch (RecognitionException re) 
		{
			ReportError(re);
			Recover(input,re);
		}
		finally 
    	{
        }
        return text;
    }
    // $ANTLR end "stuff"

    // $ANTLR start "comment"
    [GrammarRule("comment")]
    private string comment()
    {
    		string text= null;
        IToken COMMENT3 = default(IToken);

        try 
    	{
    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:59:2: ( COMMENT )
    	    DebugEnterAlt(1);
    	    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:59:4: COMMENT
    	    {
    	    	DebugLocation(59, 4);
    	    	COMMENT3=(IToken)Match(input,COMMENT,Follow._COMMENT_in_comment93); 
    	    	DebugLocation(59, 11);
    	     	text = (COMMENT3!=null?COMMENT3.Text:null); 
    	    
    	    }

        }
		catch (RecognitionException re) 
		{
			ReportError(re);
			Recover(input,re);
		}
		finally 
    	{
        }
        return text;
    }
    // $ANTLR end "comment"

    private static class Follow {
        public static readonly BitSet _sql_in_parse41 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_parse43 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _stuff_in_sql59 = new BitSet(new ulong[]{0x0000000000000092UL});
        public static readonly BitSet _comment_in_sql65 = new BitSet(new ulong[]{0x0000000000000092UL});
        public static readonly BitSet _STUFF_in_stuff80 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _COMMENT_in_comment93 = new BitSet(new ulong[]{0x0000000000000002UL});
    }
}
