/* Blank placeholder of outside code (prototype.js): nothing in the module calls it. */
