using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class TmpTests : GameTest
{
	readonly ITestOutputHelper o;
	public TmpTests(ITestOutputHelper o){this.o=o;}
	void P(string n, Vector3 w){ o.WriteLine(n + " " + Camera.main.WorldToScreenPoint(w)); }
	[Fact] public void Dbg() {
		StartWagon();
		Tap( UI.GetUIBottomContents().transform.Find( "Controller/Work/Cooking" ).position );
		Run(1.5f);
		FieldCooking field = (FieldCooking)UI.GetField();
		for (int i=0;i<3;i++) P("crepe"+i, field.GetCrepes()[i].transform.position);
		for (int i=1;i<=5;i++) P("food"+i, field.transform.Find("Fridge/Food_"+i).position);
		for (int i=0;i<field.GetCustomers().Length;i++) P("cust"+i, field.GetCustomers()[i].position);
		P("trash", field.GetTrash().transform.position);
		Tutorial.Pickup(); Run(3f);
		P("pickclose", GameObject.Find( "UIMissionPickup" ).transform.Find( "outline_bottom/close_button" ).position);
		P("pick", GameObject.Find( "UIMissionPickup" ).transform.position);
	}
}
