/*
 * Turns a grid into an array of text descriptors, one string per cell, in row-major order.
 * Assemble allocates a fresh array and has the grid visit every element. Each visit looks up a
 * formatter by element type and appends the resulting code to that element's cell. Cells the grid
 * reports as null are then marked "_". Formatters check the concrete class and emit a short letter
 * code, optionally followed by a colour or charge number. Cage and ice nest the descriptor of the
 * element they protect.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public sealed class GridLayoutAssembler : ElementVisitorInterface
{
	/// <summary>
	/// Maps an element type to its formatter; types without an entry produce an empty descriptor
	/// and add nothing to the layout.
	/// </summary>
	private class ElementDescriptorCastMap : Dictionary<ElementType, ElementDescriptorCastAction>{}
	private delegate string ElementDescriptorCastAction(IElement element);

    private Grid grid;
	private string[] layout;
	/// <summary>
	/// Strips whitespace from format strings, so ". {0}" is applied as ".{0}" and descriptors
	/// contain no spaces.
	/// </summary>
	private Regex   whiteSpaceRegex = new Regex("\\s");
	private ElementDescriptorCastMap elementTypeAssembles;

	public GridLayoutAssembler (Grid grid)
	{
        this.grid = grid;

		// Assign cast delegates, called in AssembleElementDescriptor()
		elementTypeAssembles = new ElementDescriptorCastMap ();

		// Dictionary.Add throws if a type is registered twice, so each type must appear only once
		// here.
		elementTypeAssembles.Add (ElementType.SIMPLE, getSimpleElement);
		elementTypeAssembles.Add (ElementType.BOOSTER_STRIPE_VERTICAL, getBoosterStripeVertical);
		elementTypeAssembles.Add (ElementType.BOOSTER_STRIPE_HORIZONTAL, getBoosterStripeHorizontal);
		elementTypeAssembles.Add (ElementType.BOOSTER_DIAGONALS, getBoosterDiagonals);
		elementTypeAssembles.Add (ElementType.BOOSTER_SQUARE, getBoosterSquare);
		elementTypeAssembles.Add (ElementType.JELLY, getJelly);
		elementTypeAssembles.Add (ElementType.BOOSTER_SUPER_COLOR, getBoosterSuperColor);
		elementTypeAssembles.Add (ElementType.BLOCKER_COCOS, getBlockerCocos);
		elementTypeAssembles.Add (ElementType.BLOCKER_BUSH, getBlockerBush);
		elementTypeAssembles.Add (ElementType.BLOCKER_STONE, getBlockerStone);
		elementTypeAssembles.Add (ElementType.SINKER_TURTLE, getSinkerTurtle);
        elementTypeAssembles.Add(ElementType.SINKER_SNAIL, getSinkerSnail);
        elementTypeAssembles.Add (ElementType.CAGE, getCage);
		elementTypeAssembles.Add (ElementType.STEELCAGE, getSteelCage);
		elementTypeAssembles.Add (ElementType.BLOCKER_STONE_HEAD, getStoneHead);
		elementTypeAssembles.Add (ElementType.BLOCKER_DJEMBE_DRUM, getDjembeDrum);
		elementTypeAssembles.Add (ElementType.BLOCKER_CHARGING_FLOWER, getChargingFlower);
		elementTypeAssembles.Add (ElementType.BEE, getBee);
        elementTypeAssembles.Add(ElementType.BEE_HONEY, getBeeHoney);
        elementTypeAssembles.Add (ElementType.COLOR_FLOWER, getColorFlower);
		
		elementTypeAssembles.Add (ElementType.CLAM, getClam);
		elementTypeAssembles.Add (ElementType.CLAM_PEARL, getClamPearl);

		elementTypeAssembles.Add (ElementType.COLOR_CHANGING, getChangingColor);

        elementTypeAssembles.Add(ElementType.CHARGING_CRYSTAL, getChargingCrystal);
		
		elementTypeAssembles.Add (ElementType.ICE, getIce);
		elementTypeAssembles.Add (ElementType.ICE_GENERATOR, getIceGenerator);
	}

	// Layout accessors
	private int GetLayoutCellIndex(CellRC rc)
	{
		// Row-major index; for example, with 9 columns, row 2 column 3 maps to 2*9+3 = 21.
		return rc.row * grid.ColumnCount + rc.column;
	}
	private void SetDescriptor(string descriptor, CellRC rc)
	{
		int cellIndex = GetLayoutCellIndex(rc);
        layout[cellIndex] =  descriptor;
	}
	private void AppendDescriptor(string additional, CellRC rc)
	{
		int cellIndex = GetLayoutCellIndex(rc);
        // Several elements in one cell concatenate in visit order. The first append onto a null
        // slot yields just the added text, because C# string concatenation treats null as empty.
        layout[cellIndex] += additional;
	}
	private string GetDescriptor(CellRC rc)
	{
		int cellIndex = GetLayoutCellIndex(rc);
		return layout[cellIndex];
	}

	private void AssembleInactiveCellDescriptors()
	{
		// Each cell is set independently, so the column-outer, row-inner order does not affect the
		// result; SetDescriptor replaces anything already in that slot.
		for(CellRC rc = new CellRC(0, 0); rc.column < grid.ColumnCount; ++rc.column)
		{
			for(rc.row = 0; rc.row < grid.RowCount; ++rc.row)
			{
                Grid.Cell cell = grid.getCell(rc);
				if(cell == null)
				{
					SetDescriptor("_", rc);
				}
			}
		}
	}

	public String[] Assemble()
	{
        // A new array is made on each call, so slots start null and stay null for existing cells
        // that received no descriptor.
        layout = new String[grid.RowCount * grid.ColumnCount];
		if(grid != null)
		{
			grid.Accept(this);
			this.AssembleInactiveCellDescriptors ();
		}
		return layout;
	}

	private string AssembleElementDescriptor(IElement element)
	{
		string result = string.Empty;
		// The type must have a registered, non-null formatter; otherwise the result is empty.
		if(element != null && this.elementTypeAssembles.ContainsKey (element.Type))
		{
			ElementDescriptorCastAction assemble = this.elementTypeAssembles [element.Type];
			if (assemble != null) 
			{
				result = assemble (element);
			}
		}
		return result;
	}

	void ElementVisitorInterface.VisitElement(IElement element)
	{
		if(element != null)
		{
			string descriptor = this.AssembleElementDescriptor (element);
			// Empty descriptors are skipped so they don't touch the cell's slot.
			if (!String.IsNullOrEmpty (descriptor)) 
			{	
				AppendDescriptor (descriptor, element.RC);
			}
		}
	}

	private string FormatElementDescriptor<T> (IElement element, string format, params object[] args) where T : IElement
	{
		string result = string.Empty;
		if(element is T && !string.IsNullOrEmpty (format))
		{
			// The element must be of class T, otherwise the result is empty. For example, "b {0}"
			// with charge 2 becomes "b2"; a format without placeholders is returned as is.
			result = string.Format (whiteSpaceRegex.Replace (format, string.Empty), args);
		}
		return result;
	}

	private string formatColor(IElement element)
	{
		string result = string.Empty;
		IElementColorable colorable = (element as IElementColorable);
		if (colorable != null) 
		{
			// The colour enum is written as its integer value; an element that isn't colourable
			// yields an empty string.
			result = ((int)colorable.Color).ToString ();
		}
		return result;
	}

	private string formatColor(ElementColor color)
	{
		return ((int)color).ToString ();
	}

	private string formatCharge(IElement element)
	{
		string result = string.Empty;
		IElementResistible resistible = (element as IElementResistible);
		if (resistible != null) 
		{
			// Elements that aren't resistible yield an empty string, so for example "b {0}"
			// formats to just "b".
			result =  resistible.GetCharge ().ToString ();
		}
		return result;
	}

	private string getSimpleElement(IElement element)
	{
		return FormatElementDescriptor<ElementSimple>(element, ". {0}", formatColor (element));
    }

	private string getBoosterStripeVertical(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterStripeVertical>(element, "^");
	}

	private string getBoosterStripeHorizontal(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterStripeHorizontal>(element, ">");
	}

	private string getBoosterDiagonals(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterDiagonals>(element, "@");
	}

	private string getBoosterSquare(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterSquare>(element, "o");
	}

	private string getJelly(IElement element)
	{
		return FormatElementDescriptor<ElementJelly>(element, "j");
	}

	private string getBoosterSuperColor(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterSuperColor>(element, "r");
	}

	private string getBlockerCocos(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerCocos>(element, "c");
	}

	private string getBlockerBush(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerBush>(element, "b {0}", formatCharge(element));
	}

	private string getBlockerStone(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerStone>(element, "n {0}", formatCharge(element));
	}

	private string getSinkerTurtle(IElement element)
	{
		return FormatElementDescriptor<ElementSinkerTurtle>(element, "t");
	}

    private string getSinkerSnail(IElement element)
    {
        return FormatElementDescriptor<ElementSinkerSnail>(element, "s");
    }

    private string getCage(IElement element)
	{
		ElementCage cage = (element as ElementCage);
		// Nests the protected element's descriptor through the same lookup. For example, a cage
		// around a charge-2 bush gives "pb2", and a cage with no protegee gives "p".
		return FormatElementDescriptor<ElementCage>(element, "p {0}", AssembleElementDescriptor(cage == null ? null : cage.getProtegee()));
	}

	private string getSteelCage(IElement element)
	{
		return FormatElementDescriptor<ElementSteelCage>(element, "l");
	}

	private string getStoneHead(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerStoneHead>(element, "u");
	}

	private string getDjembeDrum(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerDjembeDrum>(element, "d");
	}

	private string getChargingFlower(IElement element)
	{
		return FormatElementDescriptor<ElementChargingFlower>(element, "g {0}", formatCharge(element));
	}

	private string getBee(IElement element)
	{
		return FormatElementDescriptor<ElementBee>(element, "a");
	}

	private string getBeeHoney(IElement element)
	{
		return FormatElementDescriptor<ElementBeeHoney>(element, "h");
	}

	private string getColorFlower(IElement element)
	{
		string result = string.Empty;
		ElementColorFlower flower = element as ElementColorFlower;
		if (flower != null)
		{
			result = "f";
			// Petal colour numbers are appended one after another with no separator; for example,
			// petals 1 and 4 give "f14".
			foreach(ElementColor petal in flower.ColorPetals)
			{
				result += formatColor(petal);
			}
		}
		return result;
	}


	private string getClam(IElement element)
	{
		return FormatElementDescriptor<ElementClam>(element, "m {0}", formatCharge(element));
	}

	private string getClamPearl(IElement element)
	{
		return FormatElementDescriptor<ElementClamPearl>(element, "e");
	}

	
	private string getChangingColor(IElement element)
	{
		return FormatElementDescriptor<ElementColorChanging>(element, "i {0}", formatColor(element));
	}

	private string getChargingCrystal(IElement element)
	{
		return FormatElementDescriptor<ElementChargingCrystal>(element, "O {0}", formatCharge(element));
	}
	
	private string getIce(IElement element)
	{
		ElementIce ice = (element as ElementIce);
		// Works like the cage formatter with the "y" code, nesting the descriptor of the element
		// the ice protects.
		return FormatElementDescriptor<ElementIce>(element, "y {0}", AssembleElementDescriptor(ice == null ? null : ice.getProtegee()));
	}

	private string getIceGenerator(IElement element)
	{
		return FormatElementDescriptor<ElementIceGenerator>(element, "z"); 
	}
}
