using Antlr.Runtime;
using Antlr.Runtime.Tree;
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.5.1")]
public class SqlCommentRemoverLexer : Lexer {
    public const int EOF=-1;
    public const int COMMENT=4;
    public const int FIELD=5;
    public const int STRING=6;
    public const int STUFF=7;
    const int HIDDEN = TokenChannels.Hidden;
    public SqlCommentRemoverLexer() 
    {
    }
    public SqlCommentRemoverLexer(ICharStream input)
        : this(input, new RecognizerSharedState()) {
    }
    public SqlCommentRemoverLexer(ICharStream input, RecognizerSharedState state)
        : base(input, state) {

    }
    
    override public string GrammarFileName
    {
    	get { return "D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g";} 
    }

    // $ANTLR start "STUFF"
    [GrammarRule("STUFF")]
    private void mSTUFF()
    {
    		try
    		{
            int _type = STUFF;
    	    	int _channel = DefaultTokenChannel;
    	    	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:69:10: ( FIELD | STRING | . )
    	    	int alt3 = 3;
    	    	try { DebugEnterDecision(3, false);
    	    	int LA3_0 = input.LA(1);
    	    	
    	    	if ((LA3_0 == '['))
    	    	{
    	    	    int LA3_1 = input.LA(2);
    	    	    
    	    	    if (((LA3_1 >= '\u0000' && LA3_1 <= '\uFFFF')))
    	    	    {
    	    	        alt3 = 1;
    	    	    }
    	    	    else 
    	    	    {
    	    	        alt3 = 3;}
    	    	}
    	    	else if ((LA3_0 == '\"'))
    	    	{
    	    	    int LA3_2 = input.LA(2);
    	    	    
    	    	    if (((LA3_2 >= '\u0000' && LA3_2 <= '\uFFFF')))
    	    	    {
    	    	        alt3 = 2;
    	    	    }
    	    	    else 
    	    	    {
    	    	        alt3 = 3;}
    	    	}
    	    	else if ((LA3_0 == '\''))
    	    	{
    	    	    int LA3_3 = input.LA(2);
    	    	    
    	    	    if (((LA3_3 >= '\u0000' && LA3_3 <= '\uFFFF')))
    	    	    {
    	    	        alt3 = 2;
    	    	    }
    	    	    else 
    	    	    {
    	    	        alt3 = 3;}
    	    	}
    	    	else if (((LA3_0 >= '\u0000' && LA3_0 <= '!') || (LA3_0 >= '#' && LA3_0 <= '&') || (LA3_0 >= '(' && LA3_0 <= 'Z') || (LA3_0 >= '\\' && LA3_0 <= '\uFFFF')))
    	    	{
    	    	    alt3 = 3;
    	    	}
    	    	else 
    	    	{
    	    	    NoViableAltException nvae = new NoViableAltException("", 1, 0, input);
    	    	    
    	    	    DebugRecognitionException(nvae);
    	    	    throw nvae;
    	    	}
    	    	} finally { DebugExitDecision(3); }
    	    	switch (alt3) 
    	    	{
    	    	    case 1 :
    	    	        DebugEnterAlt(1);
    	    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:69:12: FIELD
    	    	        {
    	    	        	DebugLocation(69, 12);
    	    	        	mFIELD(); 
    	    	        }
    	    	        break;
    	    	    case 2 :
    	    	        DebugEnterAlt(2);
    	    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:69:19: STRING
    	    	        {
    	    	        	DebugLocation(69, 19);
    	    	        	mSTRING(); 
    	    	        }
    	    	        break;
    	    	    case 3 :
    	    	        DebugEnterAlt(3);
    	    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:69:26: .
    	    	        {
    	    	        	DebugLocation(69, 26);
    	    	        	MatchAny(); 
    	    	        }
    	    	        break;
    	    	
    	    	}
    	    	state.type = _type;
    	    	state.channel = _channel;
    		}
    		finally 
    		{
    		}
    }
    // $ANTLR end "STUFF"

    // $ANTLR start "FIELD"
    [GrammarRule("FIELD")]
    private void mFIELD()
    {
    		try
    		{
    	    	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:75:3: ( '[' (~ ( ']' ) )* ']' )
    	    	DebugEnterAlt(1);
    	    	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:75:5: '[' (~ ( ']' ) )* ']'
    	    	{
    	    		DebugLocation(75, 5);
    	    		Match('['); 
    	    		DebugLocation(75, 9);
    	    		// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:75:9: (~ ( ']' ) )*
    	    		try
    	    		{
    	    		    while (true)
    	    		    {
    	    		        int alt4 = 2;
    	    		        try { DebugEnterDecision(4, false);
    	    		        int LA4_0 = input.LA(1);
    	    		        
    	    		        if (((LA4_0 >= '\u0000' && LA4_0 <= '\\') || (LA4_0 >= '^' && LA4_0 <= '\uFFFF')))
    	    		        {
    	    		            alt4 = 1;
    	    		        }
    	    		        
    	    		        	} finally { DebugExitDecision(4); }
    	    		        switch ( alt4 ) 
    	    		    	{
    	    		    		case 1 :
    	    		    		    DebugEnterAlt(1);
    	    		    		    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:
    	    		    		    {
    	    		    		    	DebugLocation(75, 10);
    	    		    		    	input.Consume();
    	    		    		    
    	    		    		    }
    	    		    		    break;
    	    		    	
    	    		    		default:
    	    		    		    goto loop4;
    	    		        }
    	    		    }
    	    		    
    	    		    loop4:
    	    			;	// Stops C# compiler whining that label 'loop4' has no statements

    	    		}
    	    		finally 
    	    		{
    	    		}

    	    		DebugLocation(75, 12);
    	    		Match(']'); 
    	    		
    	    	}

    	    }
    		finally 
    		{
            }
    }
    // $ANTLR end "FIELD"

    // $ANTLR start "STRING"
    [GrammarRule("STRING")]
    private void mSTRING()
    {
    		try
    		{
    	    	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:81:4: ( '\"' (~ ( '\"' ) )* '\"' | '\\'' (~ ( '\\'' ) )* '\\'' )
    	    	int alt7 = 2;
    	    	try { DebugEnterDecision(7, false);
    	    	int LA7_0 = input.LA(1);
    	    	
    	    	if ((LA7_0 == '\"'))
    	    	{
    	    	    alt7 = 1;
    	    	}
    	    	else if ((LA7_0 == '\''))
    	    	{
    	    	    alt7 = 2;
    	    	}
    	    	else 
    	    	{
    	    	    NoViableAltException nvae = new NoViableAltException("", 5, 0, input);
    	    	    
    	    	    DebugRecognitionException(nvae);
    	    	    throw nvae;
    	    	}
    	    	} finally { DebugExitDecision(7); }
    	    	switch (alt7) 
    	    	{
    	    	    case 1 :
    	    	        DebugEnterAlt(1);
    	    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:81:6: '\"' (~ ( '\"' ) )* '\"'
    	    	        {
    	    	        	DebugLocation(81, 6);
    	    	        	Match('\"'); 
    	    	        	DebugLocation(81, 10);
    	    	        	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:81:10: (~ ( '\"' ) )*
    	    	        	try
    	    	        	{
    	    	        	    while (true)
    	    	        	    {
    	    	        	        int alt5 = 2;
    	    	        	        try { DebugEnterDecision(5, false);
    	    	        	        try
    	    	        	        {
    	    	        	        	int LA5_0 = input.LA(1);
    	    	        	        	
    	    	        	        	if (((LA5_0 >= '\u0000' && LA5_0 <= '!') || (LA5_0 >= '#' && LA5_0 <= '\uFFFF')))
    	    	        	        	{
    	    	        	        	    alt5 = 1;
    	    	        	        	}
    	    	        	        	
    	    	        	        }
    	    	        		finally
    	    	        		{
    	    	        		}
    	    	        		} finally { DebugExitDecision(5); }
    	    	        	        switch ( alt5 ) 
    	    	        	    	{
    	    	        	    		case 1 :
    	    	        	    		    DebugEnterAlt(1);
    	    	        	    		    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:
    	    	        	    		    {
    	    	        	    		    	DebugLocation(81, 11);
    	    	        	    		    	input.Consume();
    	    	        	    		    
    	    	        	    		    }
    	    	        	    		    break;
    	    	        	    	
    	    	        	    		default:
    	    	        	    		    goto loop5;
    	    	        	        }
    	    	        	    }
    	    	        	    
    	    	        	    loop5:
    	    	        		;	// Stops C# compiler whining that label 'loop5' has no statements

    	    	        	}
    	    	        	finally 
    	    	        	{
    	    	        	}

    	    	        	DebugLocation(81, 13);
    	    	        	Match('\"'); 
    	    	        	
    	    	        }
    	    	        break;
    	    	    case 2 :
    	    	        DebugEnterAlt(2);
    	    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:82:6: '\\'' (~ ( '\\'' ) )* '\\''
    	    	        {
    	    	        	DebugLocation(82, 6);
    	    	        	Match('\''); 
    	    	        	DebugLocation(82, 11);
    	    	        	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:82:11: (~ ( '\\'' ) )*
    	    	        	try
    	    	        	{
    	    	        	    while (true)
    	    	        	    {
    	    	        	        int alt6 = 2;
    	    	        	        try { DebugEnterDecision(6, false);
    	    	        	        try
    	    	        	        {
    	    	        	        	int LA6_0 = input.LA(1);
    	    	        	        	
    	    	        	        	if (((LA6_0 >= '\u0000' && LA6_0 <= '&') || (LA6_0 >= '(' && LA6_0 <= '\uFFFF')))
    	    	        	        	{
    	    	        	        	    alt6 = 1;
    	    	        	        	}
    	    	        	        	
    	    	        	        }
    	    	        		finally
    	    	        		{
    	    	        		}
    	    	        		} finally { DebugExitDecision(6); }
    	    	        	        switch ( alt6 ) 
    	    	        	    	{
    	    	        	    		case 1 :
    	    	        	    		    DebugEnterAlt(1);
    	    	        	    		    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:
    	    	        	    		    {
    	    	        	    		    	DebugLocation(82, 12);
    	    	        	    		    	input.Consume();
    	    	        	    		    
    	    	        	    		    }
    	    	        	    		    break;
    	    	        	    	
    	    	        	    		default:
    	    	        	    		    goto loop6;
    	    	        	        }
    	    	        	    }
    	    	        	    
    	    	        	    loop6:
    	    	        		;	// Stops C# compiler whining that label 'loop6' has no statements

    	    	        	}
    	    	        	finally 
    	    	        	{
    	    	        	}

    	    	        	DebugLocation(82, 14);
    	    	        	Match('\''); 
    	    	        	
    	    	        }
    	    	        break;
    	    	
    	    	}
    	    }
    		finally 
    		{
            }
    }
    // $ANTLR end "STRING"

    // $ANTLR start "COMMENT"
    [GrammarRule("COMMENT")]
    private void mCOMMENT()
    {
    		try
    		{
            int _type = COMMENT;
    	    	int _channel = DefaultTokenChannel;
    	    	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:5: ( '--' (~ ( '\\r' | '\\n' ) )* ( '\\r' )? ( '\\n' | EOF ) | '/*' ( options {greedy=false; } : . )* '*/' )
    	    	int alt11 = 2;
    	    	try { DebugEnterDecision(11, false);
    	    	int LA11_0 = input.LA(1);
    	    	
    	    	if ((LA11_0 == '-'))
    	    	{
    	    	    alt11 = 1;
    	    	}
    	    	else if ((LA11_0 == '/'))
    	    	{
    	    	    alt11 = 2;
    	    	}
    	    	else 
    	    	{
    	    	    NoViableAltException nvae = new NoViableAltException("", 10, 0, input);
    	    	    
    	    	    DebugRecognitionException(nvae);
    	    	    throw nvae;
    	    	}
    	    	} finally { DebugExitDecision(11); }
    	    	switch (alt11) 
    	    	{
    	    	    case 1 :
    	    	        DebugEnterAlt(1);
    	    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:7: '--' (~ ( '\\r' | '\\n' ) )* ( '\\r' )? ( '\\n' | EOF )
    	    	        {
    	    	        	DebugLocation(87, 7);
    	    	        	Match("--"); 
    	    	        	DebugLocation(87, 12);
    	    	        	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:12: (~ ( '\\r' | '\\n' ) )*
    	    	        	try
    	    	        	{
    	    	        	    while (true)
    	    	        	    {
    	    	        	        int alt8 = 2;
    	    	        	        try { DebugEnterDecision(8, false);
    	    	        	        int LA8_0 = input.LA(1);
    	    	        	        
    	    	        	        if (((LA8_0 >= '\u0000' && LA8_0 <= '\t') || (LA8_0 >= '\u000B' && LA8_0 <= '\f') || (LA8_0 >= '\u000E' && LA8_0 <= '\uFFFF')))
    	    	        	        {
    	    	        	            alt8 = 1;
    	    	        	        }
    	    	        	        
    	    	        	        	} finally { DebugExitDecision(8); }
    	    	        	        switch ( alt8 ) 
    	    	        	    	{
    	    	        	    		case 1 :
    	    	        	    		    DebugEnterAlt(1);
    	    	        	    		    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:
    	    	        	    		    {
    	    	        	    		    	DebugLocation(87, 13);
    	    	        	    		    	input.Consume();
    	    	        	    		    
    	    	        	    		    }
    	    	        	    		    break;
    	    	        	    	
    	    	        	    		default:
    	    	        	    		    goto loop8;
    	    	        	        }
    	    	        	    }
    	    	        	    
    	    	        	    loop8:
    	    	        		;	// Stops C# compiler whining that label 'loop8' has no statements

    	    	        	}
    	    	        	finally 
    	    	        	{
    	    	        	}

    	    	        	DebugLocation(87, 27);
    	    	        	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:27: ( '\\r' )?
    	    	        	int alt9 = 2;
    	    	        	try { DebugEnterSubRule(9);
    	    	        	try { DebugEnterDecision(9, false);
    	    	        	int LA9_0 = input.LA(1);
    	    	        	
    	    	        	if ((LA9_0 == '\r'))
    	    	        	{
    	    	        	    alt9 = 1;
    	    	        	}
    	    	        	} finally { DebugExitDecision(9); }
    	    	        	switch (alt9) 
    	    	        	{
    	    	        	    case 1 :
    	    	        	        DebugEnterAlt(1);
    	    	        	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:28: '\\r'
    	    	        	        {
    	    	        	        	DebugLocation(87, 28);
    	    	        	        	Match('\r'); 
    	    	        	        
    	    	        	        }
    	    	        	        break;
    	    	        	
    	    	        	}
    	    	        	} finally { DebugExitSubRule(9); }

    	    	        	DebugLocation(87, 33);
    	    	        	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:33: ( '\\n' | EOF )
    	    	        	int alt10 = 2;
    	    	        	try { DebugEnterSubRule(10);
    	    	        	try { DebugEnterDecision(10, false);
    	    	        	int LA10_0 = input.LA(1);
    	    	        	
    	    	        	if ((LA10_0 == '\n'))
    	    	        	{
    	    	        	    alt10 = 1;
    	    	        	}
    	    	        	else 
    	    	        	{
    	    	        	    alt10 = 2;}
    	    	        	} finally { DebugExitDecision(10); }
    	    	        	switch (alt10) 
    	    	        	{
    	    	        	    case 1 :
    	    	        	        DebugEnterAlt(1);
    	    	        	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:35: '\\n'
    	    	        	        {
    	    	        	        	DebugLocation(87, 35);
    	    	        	        	Match('\n'); 
    	    	        	        
    	    	        	        }
    	    	        	        break;
    	    	        	    case 2 :
    	    	        	        DebugEnterAlt(2);
    	    	        	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:87:42: EOF
    	    	        	        {
    	    	        	        	DebugLocation(87, 42);
    	    	        	        	Match(EOF); 
    	    	        	        
    	    	        	        }
    	    	        	        break;
    	    	        	
    	    	        	}
    	    	        	} finally { DebugExitSubRule(10); }
    	    	        	
    	    	        }
    	    	        break;
    	    	    case 2 :
    	    	        DebugEnterAlt(2);
    	    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:88:5: '/*' ( options {greedy=false; } : . )* '*/'
    	    	        {
    	    	        	DebugLocation(88, 5);
    	    	        	Match("/*"); 
    	    	        	DebugLocation(88, 10);
    	    	        	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:88:10: ( options {greedy=false; } : . )*
    	    	        	try
    	    	        	{
    	    	        	    while (true)
    	    	        	    {
    	    	        	        int alt12 = 2;
    	    	        	        try { DebugEnterDecision(12, false);
    	    	        	        int LA12_0 = input.LA(1);
    	    	        	        
    	    	        	        if ((LA12_0 == '*'))
    	    	        	        {
    	    	        	            int LA12_1 = input.LA(2);
    	    	        	            
    	    	        	            if ((LA12_1 == '/'))
    	    	        	            {
    	    	        	                alt12 = 2;
    	    	        	            }
    	    	        	            else if (((LA12_1 >= '\u0000' && LA12_1 <= '.') || (LA12_1 >= '0' && LA12_1 <= '\uFFFF')))
    	    	        	            {
    	    	        	                alt12 = 1;
    	    	        	            }
    	    	        	            
    	    	        	        }
    	    	        	        else if (((LA12_0 >= '\u0000' && LA12_0 <= ')') || (LA12_0 >= '+' && LA12_0 <= '\uFFFF')))
    	    	        	        {
    	    	        	            alt12 = 1;
    	    	        	        }
    	    	        	        
    	    	        	        	} finally { DebugExitDecision(12); }
    	    	        	        switch ( alt12 ) 
    	    	        	    	{
    	    	        	    		case 1 :
    	    	        	    		    DebugEnterAlt(1);
    	    	        	    		    // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:88:38: .
    	    	        	    		    {
    	    	        	    		    	DebugLocation(88, 38);
    	    	        	    		    	MatchAny(); 
    	    	        	    		    
    	    	        	    		    }
    	    	        	    		    break;
    	    	        	    	
    	    	        	    		default:
    	    	        	    		    goto loop12;
    	    	        	        }
    	    	        	    }
    	    	        	    
    	    	        	    loop12:
    	    	        		;	// Stops C# compiler whining that label 'loop12' has no statements

    	    	        	}
    	    	        	finally 
    	    	        	{
    	    	        	}

    	    	        	DebugLocation(88, 44);
    	    	        	Match("*/"); 
    	    	        	
    	    	        }
    	    	        break;
    	    	
    	    	}
    	    	state.type = _type;
    	    	state.channel = _channel;
    	    }
    		finally 
    		{
           }
    }
    // $ANTLR end "COMMENT"

    override public void mTokens()
    {
    	// D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:1:8: ( STUFF | COMMENT )
    	int alt13 = 2;
    	try { DebugEnterDecision(13, false);
    	int LA13_0 = input.LA(1);
    	
    	if (((LA13_0 >= '\u0000' && LA13_0 <= ',') || LA13_0 == '.' || (LA13_0 >= '0' && LA13_0 <= '\uFFFF')))
    	{
    	    alt13 = 1;
    	}
    	else if ((LA13_0 == '-'))
    	{
    	    int LA13_2 = input.LA(2);
    	    
    	    if ((LA13_2 == '-'))
    	    {
    	        alt13 = 2;
    	    }
    	    else 
    	    {
    	        alt13 = 1;}
    	}
    	else if ((LA13_0 == '/'))
    	{
    	    int LA13_3 = input.LA(2);
    	    
    	    if ((LA13_3 == '*'))
    	    {
    	        alt13 = 2;
    	    }
    	    else 
    	    {
    	        alt13 = 1;}
    	}
    	else 
    	{
    	    NoViableAltException nvae = new NoViableAltException("", 11, 0, input);
    	    
    	    DebugRecognitionException(nvae);
    	    throw nvae;
    	}
    	} finally { DebugExitDecision(13); }
    	switch (alt13) 
    	{
    	    case 1 :
    	        DebugEnterAlt(1);
    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:1:10: STUFF
    	        {
    	        	DebugLocation(1, 10);
    	        	mSTUFF(); 
    	        
    	        }
    	        break;
    	    case 2 :
    	        DebugEnterAlt(2);
    	        // D:\\Git Clones\\SoldaNor\\SQLCommentRemover\\SqlCommentRemover.g:1:16: COMMENT
    	        {
    	        	DebugLocation(1, 16);
    	        	mCOMMENT(); 
    	        
    	        }
    	        break;
    	
    	}
    
    }


	#region DFA

	protected override void InitDFAs()
	{
		base.InitDFAs();
	}

	#endregion

}
