using System.Collections;
using System.Globalization;
using UnityEngine;
using Xunit;

// The rules everything else rests on: BBJSONParser (books, config, saves) and BBCharacter's inventory.
[Collection("engine")]
public class CoreRulesTests
{
	[Fact]
	public void JsonDecodesObjectsArraysEscapesAndNumbersAsDouble()
	{
		Hashtable decoded = (Hashtable)BBJSONParser.JsonDecode(
			" {\"text\": \"say \\\"hi\\\"\\n\\\\ caf\\u00e9\", \"list\": [1, 2.5, -3e2, true, false, null, {}], \"empty\": []} ");

		Assert.Equal("say \"hi\"\n\\ café", decoded["text"]);
		ArrayList list = (ArrayList)decoded["list"];
		// Every number decodes as double, so -3e2 gives -300.0; the seventh element is an object
		// and is checked by type.
		Assert.Equal(new object[] { 1.0, 2.5, -300.0, true, false, null }, list.GetRange(0, 6).ToArray());
		Assert.IsType<Hashtable>(list[6]);
		Assert.Empty((ArrayList)decoded["empty"]);

		string encoded = BBJSONParser.JsonEncode(decoded);
		Hashtable again = (Hashtable)BBJSONParser.JsonDecode(encoded);
		Assert.Equal(decoded["text"], again["text"]);
		Assert.Equal(list.Count, ((ArrayList)again["list"]).Count);
	}

	// Config numbers written with a dot read the same on a device whose culture writes a comma.
	[Fact]
	public void ConfigNumbersReadTheSameInEveryCulture()
	{
		GameData.Use();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes a comma for the decimal point, so a culture-aware parse would misread "1.5"
		// and the comma-separated vector.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			BBConfigManager.instance.addTempConfigEntries((Hashtable)BBJSONParser.JsonDecode("{\"scale\": \"1.5\", \"offset\": \"0.5,2,-1.25\"}"));
			Assert.Equal(1.5f, BBConfigManager.instance.floatForKey("scale"));
			Assert.Equal(new Vector3(0.5f, 2, -1.25f), BBConfigManager.instance.vector3ForKey("offset"));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
			BBConfigManager.instance.resetTempConfig();
		}
	}

	/// <summary>
	/// Unclosed object, unclosed array, missing colon, bad literal, unterminated string, trailing
	/// data, empty input.
	/// </summary>
	[Theory]
	[InlineData("{\"a\": 1")]
	[InlineData("[1, 2")]
	[InlineData("{\"a\" 1}")]
	[InlineData("{\"a\": tru}")]
	[InlineData("\"open")]
	[InlineData("[1] 2")]
	[InlineData("")]
	public void JsonGivesNullForBadInput(string json)
	{
		Assert.Null(BBJSONParser.JsonDecode(json));
	}

	// Quantities add up, stay within the slots and go when dropped to nothing, but stats stay at 0;
	// the name is one item; the first and latest item of a type follow the pickup order; a copy shares no items.
	[Fact]
	public void InventoryKeepsQuantitiesNamesAndPickupOrder()
	{
		BBCharacter character = new BBCharacter();
		Assert.Equal(1, character.currentSectionID);

		// 4 plus 9 is capped at the first item's 10 slots; dropping 12 of 10 removes the gold
		// entirely.
		character.pickupItem(new BBInventoryItem("gold", "currency", "Gold", 4, 10));
		character.pickupItem(new BBInventoryItem("gold", "currency", "Gold", 9, 0));
		Assert.Equal(10, character.inventoryItemQuantity("gold"));
		character.dropItemWithID("gold", 12);
		Assert.False(character.carryingItem("gold"));
		Assert.Null(character.inventoryItem("gold"));

		// A stat dropped below zero stays at 0 and is kept in the inventory.
		character.pickupItem(new BBInventoryItem("vitality", "lifeStat", "Vitality", 5, 20));
		character.dropItemWithID("vitality", 7);
		Assert.Equal(0, character.inventoryItemQuantity("vitality"));
		Assert.NotNull(character.inventoryItem("vitality"));

		character.setName("Ann");
		character.setName("Bea");
		Assert.Equal("Bea", character.name());

		character.pickupItem(new BBInventoryItem("dagger", "melee", "Dagger", 1, 0));
		character.pickupItem(new BBInventoryItem("sword", "melee", "Sword", 1, 0));
		Assert.Equal("dagger", character.firstItemOfType("melee").gameID);
		Assert.Equal("sword", character.mostRecentItemOfType("melee").gameID);
		// The equipped item of a type is the latest picked up; a type with no items gives null.
		Assert.Equal("sword", character.equippedItemOfType("melee").gameID);
		Assert.Null(character.equippedItemOfType("currency"));

		BBCharacter copy = character.deepCopy();
		copy.dropItemWithID("sword", 1);
		copy.setName("Cat");
		Assert.True(character.carryingItem("sword"));
		Assert.Equal("Bea", character.name());
		Assert.NotSame(character.inventoryItem("dagger"), copy.inventoryItem("dagger"));
	}
}
