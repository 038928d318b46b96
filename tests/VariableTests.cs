/*
 * Checks script variables through HMF, and integer and float arithmetic through Calculator and
 * judgment. Variables are made with a type name string, a variable name and a value. Calculator
 * can assign to a variable and returns the result.
 */
using System;
using Xunit;

public class VariableTests
{
	[Fact]
	public void ScriptVariablesAreCreatedAndCalculated()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		script.H_Data.CreateHensuu("System.Int32", "a", 5);
		// 5 * 3 + 1 gives 16, which is stored back into a.
		script.Calculator("a=a*3+1");
		Assert.Equal(16, Play.Var("a"));
		Assert.True(script.judgment("a==16"));
		// Calculatortest throws until Data_A and Data_A2 exist, and runs without error after they
		// are created.
		Assert.Throws<NullReferenceException>(() => script.Calculatortest());
		script.H_Data.CreateHensuu("System.Int32", "Data_A", 10);
		script.H_Data.CreateHensuu("System.Int32", "Data_A2", 24);
		Assert.Null(Record.Exception(() => script.Calculatortest()));
	}

	[Fact]
	public void CalculatorKeepsPrecedenceBracketsAndUnaryMinus()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		Assert.Equal(14, script.Calculator("2+3*4"));
		Assert.Equal(20, script.Calculator("(2+3)*4"));
		Assert.Equal(1, script.Calculator("7%3"));
		Assert.Equal(-3, script.Calculator("-5+2"));
		Assert.Equal(-10, script.Calculator("2*(-5)"));
		// (20-10) is 10, (-50/2) is -25, and 10 * -25 = -250. Then -250 - 41 + 580 = 289, which
		// covers brackets, unary minus and precedence.
		Assert.Equal(289, script.Calculator("(20-10)*(-50/2)-(-10+51)+580"));
		script.H_Data.CreateHensuu("System.Int32", "n", -3);
		Assert.Equal(-4, script.Calculator("n-1"));
	}

	[Fact]
	public void IntegersTruncateAndADotOrFloatVariableGivesFloat()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		// With integers only, 7/2 truncates to 3. A decimal point, or any Single variable in the
		// expression, gives a float result, as in f + i = 3.5.
		Assert.Equal(3, script.Calculator("7/2"));
		Assert.Equal(3.5f, script.Calculator("7.0/2"));
		script.H_Data.CreateHensuu("System.Single", "f", 1.5f);
		Assert.Equal(3f, script.Calculator("f*2"));
		script.H_Data.CreateHensuu("System.Int32", "i", 2);
		Assert.Equal(3.5f, script.Calculator("f+i"));
		script.H_Data.CreateHensuu("System.Single", "g", -1.5f);
		Assert.Equal(-2.5f, script.Calculator("g-1"));
	}

	[Fact]
	public void JudgmentHasSixComparisonsAndFalseWithoutOne()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		Assert.True(script.judgment("1+1==2"));
		Assert.True(script.judgment("3!=2"));
		Assert.True(script.judgment("2<3"));
		Assert.False(script.judgment("3>3"));
		Assert.True(script.judgment("3>=3"));
		Assert.False(script.judgment("(2+2)*2<=7"));
		// An expression without a comparison operator is false, even when its value is nonzero.
		Assert.False(script.judgment("5"));
	}

	[Fact]
	public void HmfGetValueDefaultsAndRemoveTakesTheLast()
	{
		HMF h = new HMF();
		int v = 7;
		// On an empty store, a missing name leaves the ref value at 7. Once variables exist, the
		// missing "y" sets it to 0.
		h.GetValue("x", ref v);
		Assert.Equal(7, v);
		h.CreateHensuu("System.Int32", "x", 1);
		h.CreateHensuu("System.Int32", "x", 2);
		h.GetValue("y", ref v);
		Assert.Equal(0, v);
		h.SetValue("x", 3);
		// "x" was created twice. SetValue changed the first one and Remove took the last, so the
		// remaining x reads 3.
		h.Remove("x");
		h.GetValue("x", ref v);
		Assert.Equal(3, v);
		// SetValue on a name that does not exist throws a NullReferenceException.
		Assert.Throws<NullReferenceException>(() => h.SetValue("y", 1));
	}
}
