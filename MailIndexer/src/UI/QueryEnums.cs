/*
 * Comparison and logical operator sets, where each NONE value is set well apart from the
 * sequential values of the other members.
 */
namespace MailIndexer.UI
{
    // Operatori za upit
    public enum ComparisonOperator { 
        EQ, 
        SW,
        GT,
        LT,
        REG_EXP,
        NONE=10000 
    }

    public enum LogicalOperator { 
        AND, 
        OR, 
        AND_NOT,
        OR_NOT,
        NONE=1000 
    }

    
}
