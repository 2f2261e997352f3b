// The EmfObjects files name the record writer as Base.EMFXmlWriter.
global using Base = GarsaNex.PAW.EmfParser;
